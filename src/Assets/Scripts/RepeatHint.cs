/*
 * Repeats a hint action on a DispatcherTimer attached to a given GameObject. The first tick waits
 * the first interval; each later wait is the regular interval plus the length the action returns.
 * The timer stops after maxRepeatCount runs.
 */
using System;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;

namespace letters.Scripts
{
    public class RepeatHint
    {
        private readonly TimeSpan _firstInterval;
        private readonly TimeSpan _regularInterval;
        private readonly Func<TimeSpan> _actionWithLength;
        private readonly DispatcherTimer _dt;
        private readonly int _maxRepeatCount;
        /// <summary>
        /// Ticks since the last start; it is reset only by StartWithFirstInterval.
        /// </summary>
        private int _currentRepeatCount;

        public RepeatHint(GameObject parentGo, TimeSpan firstInterval, TimeSpan regularInterval, int maxRepeatCount, Func<TimeSpan> actionWithLength)
        {
            _firstInterval = firstInterval;
            _regularInterval = regularInterval;
            _maxRepeatCount = maxRepeatCount;
            _actionWithLength = actionWithLength;

            _dt = parentGo.AddComponent<DispatcherTimer>();
            _dt.Interval = firstInterval;
            // The timer stops and is destroyed when its parent is disabled.
            _dt.DestroyOnDisable = true;
            _dt.StopOnDisable = true;
            _dt.Tick += delegate
                        {
                            _currentRepeatCount++;
                            // Example with max 3: ticks 1 to 3 run the action and tick 4 stops the
                            // timer.
                            if (_currentRepeatCount > _maxRepeatCount)
                            {
                                _dt.Stop();
                                _dt.IsLooped = false;
                                return;
                            }
                            // Example: a 5 s regular interval and an action returning 2 s schedule
                            // the next tick 7 s later.
                            _dt.Interval = _regularInterval + _actionWithLength();
                            _dt.Stop();
                            _dt.Begin();
                            _dt.IsLooped = true;
                        };
        }

        public void Start()
        {
            StartWithFirstInterval(_firstInterval);
        }

        public void StartWithFirstInterval(TimeSpan firstInterval)
        {
            _dt.Interval = firstInterval;
            _currentRepeatCount = 0;
            _dt.Begin();
        }

        /// <summary>
        /// Keeps the repeat count, unlike Start.
        /// </summary>
        public void Stop()
        {
            _dt.Stop();
        }

        public DispatcherTimer Timer
        {
            get { return _dt; }
        }
    }
}
