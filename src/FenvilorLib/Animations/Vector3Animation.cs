/*
 * Interpolates a Vector3 between From and To by the eased progress and passes it, boxed, to Tick.
 */
using System;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Animations
{
    public class Vector3Animation : AnimationBase
    {
        public Vector3 From { get; set; }

        public Vector3 To { get; set; }

        // the value each frame: a boxed Vector3
        public event Action<object> Tick;

        protected override void OnTick(double progress)
        {
            // Progress is narrowed to float for the Vector3 arithmetic; progress of exactly 1
            // returns To unchanged.
            var value = progress == 1.0 ? To : From + (To - From) * (float)progress;
            if (Tick != null)
            {
                Tick(value);
            }
        }
    }
}
