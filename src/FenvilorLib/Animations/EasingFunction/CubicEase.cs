/*
 * A cubic easing curve: at t=0.5 EaseIn gives 0.125, so the default EaseOut gives 0.875.
 */
namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    // t to the power 3
    public class CubicEase : EasingFunctionBase
    {
        protected override double EaseInCore(double normalizedTime)
        {
            return normalizedTime * normalizedTime * normalizedTime;
        }
    }
}
