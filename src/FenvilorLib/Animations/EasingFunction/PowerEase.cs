/*
 * An easing curve of t raised to Power, which defaults to 2.
 */
using System;

namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    // t to the power Power
    public class PowerEase : EasingFunctionBase
    {
        private double _power = 2.0;

        public double Power
        {
            get { return _power; }
            set { _power = value; }
        }

        protected override double EaseInCore(double normalizedTime)
        {
            // A negative Power is clamped to 0, which gives a flat curve of 1, since Math.Pow(0,
            // 0) is also 1.
            return Math.Pow(normalizedTime, Math.Max(0.0, _power));
        }
    }
}
