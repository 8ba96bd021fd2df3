/*
 * An easing curve that dips below zero before it rises, which gives a pull-back effect.
 */
using System;

namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    // pulls back a little before it goes (amplitude 1)
    public class BackEase : EasingFunctionBase
    {
        private const double Amplitude = 1.0;

        protected override double EaseInCore(double normalizedTime)
        {
            // At t=0.5 this is 0.125 − 0.5·sin(π/2) = −0.375; at t=1 it is 1, because sin π is 0.
            return normalizedTime * normalizedTime * normalizedTime
                   - normalizedTime * Amplitude * Math.Sin(Math.PI * normalizedTime);
        }
    }
}
