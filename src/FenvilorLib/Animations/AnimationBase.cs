using System;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;

namespace Assets.FenvilorLib.Unity3D.Animations
{
    // An animation of a Storyboard: runs from From to To over Duration, BeginTime after the storyboard began
    // (a negative BeginTime starts it part-way), back again with AutoReverse, over and over with RepeatForever.
    public abstract class AnimationBase
    {
        public TimeSpan Duration { get; set; }

        public TimeSpan BeginTime { get; set; }

        public bool RepeatForever { get; set; }

        public bool AutoReverse { get; set; }

        // linear when null
        public EasingFunctionBase EasingFunction { get; set; }

        // Puts the animation where it is `time` seconds after its storyboard began and raises Tick,
        // unless it has not begun yet. True once it has ended (never while it repeats forever).
        internal bool Seek(double time)
        {
            var localTime = time - BeginTime.TotalSeconds;
            if (localTime < 0)
            {
                return false;
            }

            var duration = Duration.TotalSeconds;
            if (duration <= 0)
            {
                OnTick(1.0);
                return true;
            }

            var cycle = AutoReverse ? duration * 2 : duration;
            if (!RepeatForever && localTime >= cycle)
            {
                OnTick(AutoReverse ? 0.0 : 1.0);
                return true;
            }

            var cycleTime = localTime % cycle;
            var progress = cycleTime <= duration ? cycleTime / duration : (cycle - cycleTime) / duration;
            OnTick(EasingFunction != null ? EasingFunction.Ease(progress) : progress);
            return false;
        }

        // raises Tick with the value at progress (0 is From, 1 is To)
        protected abstract void OnTick(double progress);
    }
}
