using System;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Timer
{
    // Raises Tick once Interval of frame time has passed since Begin(), and again every Interval while IsLooped.
    // A timer that is not looped stops after its tick; Begin() starts it again.
    public class DispatcherTimer : MonoBehaviour
    {
        public TimeSpan Interval;
        public bool IsLooped;
        public bool DestroyOnDisable;
        public bool StopOnDisable;

        public event EventHandler Tick;

        private double _elapsed;
        private bool _isRunning;

        public void Begin()
        {
            _elapsed = 0;
            _isRunning = true;
        }

        public void Stop()
        {
            _isRunning = false;
        }

        private void Update()
        {
            if (!_isRunning)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            if (_elapsed < Interval.TotalSeconds)
            {
                return;
            }

            if (IsLooped)
            {
                _elapsed -= Interval.TotalSeconds;
            }
            else
            {
                _isRunning = false;
            }

            if (Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }

        private void OnDisable()
        {
            if (StopOnDisable)
            {
                Stop();
            }

            if (DestroyOnDisable)
            {
                Destroy(this);
            }
        }
    }
}
