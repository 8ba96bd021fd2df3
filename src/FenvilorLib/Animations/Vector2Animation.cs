/*
 * Interpolates a Vector2 between From and To by the eased progress and passes it, boxed, to Tick.
 */
using System;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Animations
{
    public class Vector2Animation : AnimationBase
    {
        public Vector2 From { get; set; }

        public Vector2 To { get; set; }

        // the value each frame: a boxed Vector2
        public event Action<object> Tick;

        protected override void OnTick(double progress)
        {
            // Progress is narrowed to float for the Vector2 arithmetic; progress of exactly 1
            // returns To unchanged.
            var value = progress == 1.0 ? To : From + (To - From) * (float)progress;
            if (Tick != null)
            {
                Tick(value);
            }
        }
    }
}
