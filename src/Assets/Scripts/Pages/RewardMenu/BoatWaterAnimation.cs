/*
 * Animates the water sprite around a boat. Init sets the widget alpha and starts a loop that every
 * 0.3 s shows frame cut_water_<BoatName>_1, _2 or _3, wrapping back to 1. WaterStand stops that
 * loop and shows a still sprite instead, either a pier variant or the boat's stand frame.
 */
using System.Collections;
using UnityEngine;

namespace letters.Scripts.Pages.RewardMenu
{
    public class BoatWaterAnimation:MonoBehaviour
    {
        private const int CountWater = 3;

        #region PublicVariables

        public UIWidget Widget;
        public UISprite Water;
        public string BoatName;
        public bool NewPierWater;
        #endregion

        /// <summary>
        /// Next frame number. It is kept when the loop stops, so a later Init continues from that
        /// frame.
        /// </summary>
        private int _indexWater = 1;

        #region Members

        public void Init(float alpha = 1)
        {
            Widget.alpha = alpha;

            StartCoroutine(AnimationWater());
        }

        public void WaterStand()
        {
            // Stops the frame loop so it cannot overwrite the still sprite.
            StopAllCoroutines();

            if(NewPierWater)
            {
                // BoatName "ferry" selects the fishboat pier sprite, and any other name uses the
                // submarine one.
                Water.spriteName = BoatName == "ferry" ? "fishboat_water_pier" : "submarine_water_pier";
            }
            else
            {
                Water.spriteName = "cut_water_"+BoatName+"_stand";
            }
        }

        private IEnumerator AnimationWater()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.3f);

                Water.spriteName = "cut_water_"+BoatName+"_" + _indexWater;

                _indexWater++;

                // With CountWater 3, the frames run 1, 2, 3, 1 and so on.
                if(_indexWater > CountWater)
                {
                    _indexWater = 1;
                }
            }
        }

        #endregion
    }
}
