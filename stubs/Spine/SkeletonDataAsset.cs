// Stand-in for the Spine runtime's SkeletonDataAsset (Spine): the skeleton's animations, of which only each one's
// duration is kept; the host fills AnimationDurations.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object
    {
        // animation name -> seconds
        public Dictionary<string, float> AnimationDurations = new Dictionary<string, float>();
    }
}
