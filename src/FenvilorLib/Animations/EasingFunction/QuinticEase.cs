/*
 * A fifth-power easing curve, the steepest of the fixed powers here; at t=0.5 EaseIn gives
 * 0.03125.
 */
namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    // t to the power 5
    public class QuinticEase : EasingFunctionBase
    {
        protected override double EaseInCore(double normalizedTime)
        {
            return normalizedTime * normalizedTime * normalizedTime * normalizedTime * normalizedTime;
        }
    }
}
