/*
 * Maps an animation's progress to a double between From and To and passes it to Tick.
 */
using System;

namespace Assets.FenvilorLib.Unity3D.Animations
{
    public class DoubleAnimation : AnimationBase
    {
        public double From { get; set; }

        public double To { get; set; }

        // the value each frame
        public event Action<double> Tick;

        protected override void OnTick(double progress)
        {
            // At progress 1 the result is exactly To; otherwise, for example, From 1, To 0.8 and
            // progress 0.5 give 0.9.
            var value = progress == 1.0 ? To : From + (To - From) * progress;
            if (Tick != null)
            {
                Tick(value);
            }
        }
    }
}
