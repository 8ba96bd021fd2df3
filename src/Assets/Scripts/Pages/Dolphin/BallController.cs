/*
 * Plays the flight of a tapped ball as a chain of steps read from one of two inspector lists,
 * chosen by whether the answer was right. Init resets the step index and calls NextStep. Each step
 * calls Move, which builds a Storyboard of three equal-length animations for x, y and rotation.
 * The storyboard's Completed handler calls NextStep again until the list runs out. Steps may play
 * a sound and show a water sprite loop driven by a DispatcherTimer. When no step is left,
 * everything is stopped and OnNewTask is raised.
 */
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;

namespace letters.Scripts.Pages.Dolphin
{
    public class BallController : MonoBehaviour
    {
        /// <summary>
        /// Milliseconds between water sprite frames; with 5 frames one full loop takes 1000 ms.
        /// </summary>
        private const int DurationWaterBall = 200;
        private const int AmountSpritesWaterBall = 5;

        /// <summary>
        /// One step of a ball path. It holds where the ball ends in the shift object's local space,
        /// the rotation range of the rotate object, the time in milliseconds, whether the vertical
        /// move rises (Up) or falls, whether the water loop shows, and an optional sound.
        /// </summary>
        [Serializable]
        public struct BallElements
        {
            public Vector3 EndPosition;
            public float StartAngle;
            public float EndAngle;
            public float Duration;
            public bool Up;
            public bool WaterAnimation;
            public string SoundEffect;
        }

        public List<Ball> Balls;
        public List<BallElements> BallPositions;
        public List<BallElements> BallPositionsIncorrect;

        /// <summary>
        /// Raised when the chosen path has no step left, and at once for a null or empty list; the
        /// page uses it to accept taps again.
        /// </summary>
        public Action OnNewTask;

        private UISprite _waterBall;
        private GameObject _goShift;
        private GameObject _goRotate;

        private Storyboard _storyboard;
        private DispatcherTimer _timerAnimationWaterBall;

        private List<BallElements> _ballPosition;

        private int _indexStep;
        private int _indexAnimationWaterBall;

        private void OnDisable()
        {
            Stop();
        }

        /// <summary>
        /// Binds the parts of the tapped ball, so every step moves that ball's shift and rotate
        /// objects from wherever the ball currently sits.
        /// </summary>
        public void Init(Ball ball, bool correct)
        {
            _waterBall = ball.Water;
            _indexStep = 0;
            _goShift = ball.ObjShift;
            _goRotate = ball.ObjRotate;
            _ballPosition = correct ? BallPositions : BallPositionsIncorrect;
            NextStep();
        }

        public Transform GetCorrectBallTransform(string letter)
        {
            // Matches the label text exactly, so case counts ("a" and "A" are different balls),
            // and the first match wins.
            return Balls.Find(a => a.Label.text == letter).transform;
        }

        private void InitWater()
        {
            // Frame 1 is drawn at once; the timer then shows the following frames every 200 ms.
            _indexAnimationWaterBall = 1;
            SetSpritesWaterBall();
            AnimationWaterBall();
        }

        private void Stop()
        {
            StopWaterBall();
            Utilities.DestroyAnimations(_storyboard);
        }

        private void Move(Vector3 startPosition, BallElements trick)
        {
            // The previous storyboard component is destroyed before a new one is added for this
            // step.
            Utilities.DestroyAnimations(_storyboard);
            _storyboard = gameObject.AddComponent<Storyboard>();

            var ball = _goShift.transform;
            ball.localPosition = startPosition;

            var goAnimation = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(trick.Duration),
                From = startPosition.x,
                To = trick.EndPosition.x,
                EasingFunction = new Linear {EasingMode = EasingMode.EaseOut}
            };
            goAnimation.Tick += value =>
            {
                // Each tick rewrites one axis and keeps the other, so the x and y animations can
                // run side by side; z is always set to 0.
                ball.localPosition = new Vector3((float)value, ball.localPosition.y, 0);
            };

            // Rising steps use cubic ease-out (fast at first, slowing near the top) and falling
            // steps use ease-in (slow, then faster), which together with the linear x move gives
            // an arc.
            var easingMode = trick.Up ? EasingMode.EaseOut : EasingMode.EaseIn;
            var goAnimationY = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(trick.Duration),
                From = startPosition.y,
                To = trick.EndPosition.y,
                EasingFunction = new CubicEase {EasingMode = easingMode}
            };
            goAnimationY.Tick += value =>
            {
                ball.localPosition = new Vector3(ball.localPosition.x, (float)value, 0);
            };

            _goRotate.transform.localEulerAngles = new Vector3(0, 0, trick.StartAngle);

            var rotateAnimation = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(trick.Duration),
                From = trick.StartAngle,
                To = trick.EndAngle,
                EasingFunction = new Linear {EasingMode = EasingMode.EaseInOut}
            };
            rotateAnimation.Tick += value =>
            {
                _goRotate.transform.localEulerAngles = new Vector3(0, 0, (float)value);
            };

            _storyboard.Children.Add(goAnimation);
            _storyboard.Children.Add(goAnimationY);
            _storyboard.Children.Add(rotateAnimation);

            _storyboard.Completed += (sender, args) =>
            {
                NextStep();
            };
            _storyboard.Begin();
        }

        /// <summary>
        /// Ends the run when the list is null, empty or used up. Otherwise it starts the move for
        /// the current entry, plays its sound, shows or hides the water loop, and then advances the
        /// index so the next call from Completed reads the following entry.
        /// </summary>
        private void NextStep()
        {
            if (_ballPosition == null || _ballPosition.Count == 0 || _indexStep >= _ballPosition.Count)
            {
                Stop();
                if (OnNewTask != null)
                {
                    OnNewTask();
                }
                return;
            }

            var startPosition = _goShift.transform.localPosition;
            var trick = _ballPosition[_indexStep];
            Move(startPosition, trick);

            var soundEffect = trick.SoundEffect;
            var app = (Application)EntryPointBase.Current;
            // In baby mode, sounds whose name contains "ball_throw" are skipped; every other
            // non-empty sound plays in either mode.
            if (!string.IsNullOrEmpty(soundEffect)
                && (!app.AppOptions.IsBabyMode
                    || (!soundEffect.Contains("ball_throw") && app.AppOptions.IsBabyMode)))
            {
                app.AppMediaPlayer.PlaySound(soundEffect, false);
            }


            if (trick.WaterAnimation)
            {
                _waterBall.gameObject.SetActive(true);
                InitWater();
            }
            else
            {
                StopWaterBall();
                _waterBall.gameObject.SetActive(false);
            }
            _indexStep++;
        }

        private void AnimationWaterBall()
        {
            // Destroys an earlier timer component so that two timers do not both advance the
            // frame.
            if (_timerAnimationWaterBall != null)
            {
                Destroy(_timerAnimationWaterBall);
            }
            _timerAnimationWaterBall = gameObject.AddComponent<DispatcherTimer>();
            _timerAnimationWaterBall.IsLooped = true;
            _timerAnimationWaterBall.Interval = TimeSpan.FromMilliseconds(DurationWaterBall);
            _timerAnimationWaterBall.Tick += (sender, args) =>
            {
                SetSpritesWaterBall();
            };
            _timerAnimationWaterBall.Begin();
        }

        /// <summary>
        /// Shows the current frame and then advances, wrapping after the last, so with 5 frames the
        /// names run 1, 2, 3, 4, 5, 1 and so on.
        /// </summary>
        private void SetSpritesWaterBall()
        {
            _waterBall.spriteName = "cut_ball_water_" + _indexAnimationWaterBall;
            _indexAnimationWaterBall++;
            if (_indexAnimationWaterBall > AmountSpritesWaterBall)
            {
                _indexAnimationWaterBall = 1;
            }
        }

        private void StopWaterBall()
        {
            // Both null checks let this run before Init has set anything, as it can from
            // OnDisable.
            if (_timerAnimationWaterBall != null)
            {
                _timerAnimationWaterBall.Stop();
                _timerAnimationWaterBall = null;
            }

            if (_waterBall != null)
            {
                _waterBall.gameObject.SetActive(false);
            }
        }
    }
}
