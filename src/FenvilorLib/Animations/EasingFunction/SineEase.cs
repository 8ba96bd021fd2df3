/*
 * A quarter-sine easing curve: at t=0.5 EaseIn gives 1 − sin(π/4) ≈ 0.293.
 */
using System;

namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    public class SineEase : EasingFunctionBase
    {
        protected override double EaseInCore(double normalizedTime)
        {
            return 1.0 - Math.Sin(Math.PI * 0.5 * (1.0 - normalizedTime));
        }
    }
}
