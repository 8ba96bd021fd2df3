/*
 * Shows one randomly chosen fish swimming across the scene each time the object is enabled, hiding
 * all the others, and starts a new random fish each time the current one finishes its animation.
 */
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using UnityEngine;

namespace letters.Scripts.Pages.Naming
{
    public class FishController : MonoBehaviour
    {
        public List<GameObject> Fishes;
        private GameObject _fish;
        private Vector3 _fishPosition;

        private Vector2 _sizeBg = new Vector2(2048, 1536);

        void Awake()
        {
            // Swim endpoints sit at x = ±512, y = 256, a quarter of the 2048 width and a sixth of
            // the 1536 height.
            this._fishPosition = new Vector3(this._sizeBg.x / 4, this._sizeBg.y / 6);
        }

        void OnEnable()
        {
            CreateFish();
        }

        void OnDisable()
        {
            if (this._fish)
            {
                this._fish.SetActive(false);
            }
        }

        private void CreateFish()
        {
            foreach (GameObject fish in this.Fishes)
            {
                fish.gameObject.SetActive(false);
            }

            var randomDirection = UnityEngine.Random.Range(0, 2) == 1 ? 1 : -1;

            this._fish = this.Fishes.GetRandomItem();
            // Scale is 100/3 ≈ 33.3; a negative x scale mirrors the fish when it swims from right
            // to left.
            this._fish.transform.localScale =  new Vector3(100 * randomDirection, 100, 1) / 3f * 1f;
            this._fish.SetActive(true);

            var leftFishPoint = new Vector3(-this._fishPosition.x, this._fishPosition.y);
            var rightFishPoint = new Vector3(this._fishPosition.x, this._fishPosition.y);

            var fishAnimation = this._fish.AddComponent<Fish>();
            float displacementCoeff = 0.33333334f;
            if (randomDirection == 1)
            {
                fishAnimation.Init(leftFishPoint, rightFishPoint, 1, displacementCoeff);
            }
            else
            {
                fishAnimation.Init(rightFishPoint, leftFishPoint, 1, displacementCoeff);
            }

            // Chains the next fish when this one's animation completes.
            fishAnimation.AnimationCompleted += (sender, args) => CreateFish();
        }
    }
}
