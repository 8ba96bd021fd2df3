using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.HandHint.Tap
{
    // The hint hand that moves to TargetPosition and taps it (it shrinks and grows back), then hides.
    // It sits on the hand object, which is shown only while the hint plays.
    public class TapHandHint : MonoBehaviour
    {
        private const float PressedScale = 0.8f;
        private static readonly TimeSpan PressDuration = TimeSpan.FromSeconds(0.2);

        // where the hand taps: world position, or local to the hand's parent after Init(..., true)
        public Vector3 TargetPosition;

        // from the target to where the hand appears
        private Vector3 _offset = new Vector3(-0.3f, -0.5f, 0f);
        private TimeSpan _duration = TimeSpan.FromSeconds(1);
        private bool _isLocalPosition;

        private Storyboard _storyboard;
        private Vector3 _scale;
        private bool _isAnimating;

        // from Play() until the tap is done or Stop()
        public bool IsAnimating
        {
            get { return _isAnimating; }
        }

        // the hand will appear at from and move to to in duration; positions are local to the hand's parent
        // when isLocalPosition, else world positions
        public void Init(Vector3 from, Vector3 to, TimeSpan duration, bool isLocalPosition)
        {
            TargetPosition = to;
            _offset = from - to;
            _duration = duration;
            _isLocalPosition = isLocalPosition;
        }

        public void Play()
        {
            Stop();

            _isAnimating = true;
            _scale = transform.localScale;
            SetPosition(TargetPosition + _offset);
            gameObject.SetActive(true);

            var move = new Vector3Animation
            {
                Duration = _duration,
                From = TargetPosition + _offset,
                To = TargetPosition,
                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseInOut }
            };
            move.Tick += value => SetPosition((Vector3)value);

            var tap = new DoubleAnimation
            {
                BeginTime = _duration,
                Duration = PressDuration,
                AutoReverse = true,
                From = 1,
                To = PressedScale
            };
            tap.Tick += value => transform.localScale = _scale * (float)value;

            _storyboard = gameObject.AddComponent<Storyboard>();
            _storyboard.Children.Add(move);
            _storyboard.Children.Add(tap);
            _storyboard.Completed += (sender, args) => Stop();
            _storyboard.Begin();
        }

        public void Stop()
        {
            if (_storyboard != null)
            {
                _storyboard.Stop();
                Destroy(_storyboard);
                _storyboard = null;
            }

            if (_isAnimating)
            {
                transform.localScale = _scale;
                _isAnimating = false;
            }

            gameObject.SetActive(false);
        }

        private void SetPosition(Vector3 position)
        {
            if (_isLocalPosition)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
        }
    }
}
