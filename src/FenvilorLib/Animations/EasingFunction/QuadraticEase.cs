/*
 * A squared easing curve: at t=0.5 EaseIn gives 0.25 and EaseOut gives 0.75.
 */
namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    // t to the power 2
    public class QuadraticEase : EasingFunctionBase
    {
        protected override double EaseInCore(double normalizedTime)
        {
            return normalizedTime * normalizedTime;
        }
    }
}
