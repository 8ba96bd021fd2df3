namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    // a straight line in every mode
    public class Linear : EasingFunctionBase
    {
        protected override double EaseInCore(double normalizedTime)
        {
            return normalizedTime;
        }
    }
}
