// Stand-in for the Spine runtime's SkeletonAnimation (Spine): the component that plays a skeleton's animations: its
// state advances each frame by Time.deltaTime times timeScale, with durations from skeletonDataAsset (no drawing).
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        public float timeScale = 1f;

        private AnimationState _state;

        public AnimationState state
        {
            get
            {
                if (_state == null)
                {
                    _state = new AnimationState(DurationOf);
                }
                return _state;
            }
        }

        private void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }

        // an animation the skeleton data does not hold is an error, as in Spine
        private float DurationOf(string animationName)
        {
            float duration;
            if (skeletonDataAsset == null || animationName == null
                || !skeletonDataAsset.AnimationDurations.TryGetValue(animationName, out duration))
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            return duration;
        }
    }
}
