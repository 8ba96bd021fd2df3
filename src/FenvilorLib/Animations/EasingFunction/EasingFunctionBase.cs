namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    // A curve over the normalized time 0..1, bent at its start (EaseIn), at its end (EaseOut) or at both (EaseInOut).
    public abstract class EasingFunctionBase
    {
        private EasingMode _easingMode = EasingMode.EaseOut;

        public EasingMode EasingMode
        {
            get { return _easingMode; }
            set { _easingMode = value; }
        }

        public double Ease(double normalizedTime)
        {
            switch (_easingMode)
            {
                case EasingMode.EaseIn:
                    return EaseInCore(normalizedTime);
                case EasingMode.EaseOut:
                    return 1.0 - EaseInCore(1.0 - normalizedTime);
                default:
                    return normalizedTime < 0.5
                        ? EaseInCore(normalizedTime * 2.0) * 0.5
                        : (1.0 - EaseInCore((1.0 - normalizedTime) * 2.0)) * 0.5 + 0.5;
            }
        }

        // the curve in EaseIn mode
        protected abstract double EaseInCore(double normalizedTime);
    }
}
