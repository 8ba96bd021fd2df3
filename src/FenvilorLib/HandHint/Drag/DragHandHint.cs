using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.HandHint.Drag
{
    // The hint hand that presses an object (Onpressed), drags it from -> to, holds it there a while, lets go
    // (Unpressed) and hides; the object then goes back to from if asked. It sits on the hand object, which is
    // shown only while the hint plays. Stop() leaves the object where it is and calls neither callback.
    public class DragHandHint : MonoBehaviour
    {
        private const float PressedScale = 0.8f;
        private static readonly TimeSpan PressDuration = TimeSpan.FromSeconds(0.2);

        public Action Onpressed;
        public Action Unpressed;

        private Vector2 _from;
        private Vector2 _to;
        private TimeSpan _duration;
        private Transform _objectToMove;
        private bool _isLocalPosition;
        private TimeSpan _holdDuration;
        private bool _returnObject;

        private Storyboard _storyboard;
        private Vector3 _scale;
        private bool _isAnimating;
        private bool _isPressed;

        // the hand will drag objectToMove from -> to in duration, positions local to the object's parent when
        // isLocalPosition, else world positions; it holds the object at to for holdDuration before letting go,
        // and puts it back at from afterwards when returnObject
        public void Init(Vector2 from, Vector2 to, TimeSpan duration, Transform objectToMove,
            bool isLocalPosition = false, TimeSpan holdDuration = default(TimeSpan), bool returnObject = false)
        {
            _from = from;
            _to = to;
            _duration = duration;
            _objectToMove = objectToMove;
            _isLocalPosition = isLocalPosition;
            _holdDuration = holdDuration;
            _returnObject = returnObject;
        }

        public void Play()
        {
            Stop();

            _isAnimating = true;
            _isPressed = false;
            _scale = transform.localScale;
            SetObjectPosition(_from);
            gameObject.SetActive(true);

            var press = new DoubleAnimation
            {
                Duration = PressDuration,
                From = 1,
                To = PressedScale
            };
            press.Tick += value => transform.localScale = _scale * (float)value;

            var move = new Vector2Animation
            {
                BeginTime = PressDuration,
                Duration = _duration,
                From = _from,
                To = _to,
                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseInOut }
            };
            move.Tick += value =>
            {
                if (!_isPressed)
                {
                    _isPressed = true;
                    if (Onpressed != null)
                    {
                        Onpressed();
                    }
                }

                SetObjectPosition((Vector2)value);
            };

            var release = new DoubleAnimation
            {
                BeginTime = PressDuration + _duration + _holdDuration,
                Duration = PressDuration,
                From = PressedScale,
                To = 1
            };
            release.Tick += value =>
            {
                if (_isPressed)
                {
                    _isPressed = false;
                    if (Unpressed != null)
                    {
                        Unpressed();
                    }
                }

                transform.localScale = _scale * (float)value;
            };

            _storyboard = gameObject.AddComponent<Storyboard>();
            _storyboard.Children.Add(press);
            _storyboard.Children.Add(move);
            _storyboard.Children.Add(release);
            _storyboard.Completed += (sender, args) =>
            {
                if (_returnObject)
                {
                    SetObjectPosition(_from);
                }

                Stop();
            };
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

        // the object there, the hand over it
        private void SetObjectPosition(Vector2 position)
        {
            if (_isLocalPosition)
            {
                _objectToMove.localPosition = position;
            }
            else
            {
                _objectToMove.position = position;
            }

            transform.position = _objectToMove.position;
        }
    }
}
