/*
 * Drives the upper- and lower-case letter labels on the naming screen. A tap on either button
 * fires a callback and pulses that button's scale. CompleteAnimation slides the whole pair off one
 * side, then in from the other with CurrentLetter. Two storyboards are kept apart: _animation for
 * the tap pulse and _animationShift for the slides. Taps are ignored while either one is running.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages;
using UnityEngine;
using Application = letters.Scripts.Application;

namespace letters.Scripts.Pages.Naming
{
    public class LettersController : MonoBehaviour
    {
        public UIButtonSimpleBase BigLetterButton;
        public UIButtonSimpleBase SmallLetterButton;

        public UILabel BigLetter;
        public UILabel SmallLetter;

        public bool LettersAnimate;
        /// <summary>
        /// Letter for the next incoming slide; setting it does not change the labels, which are
        /// only rewritten by StartAnimation or SetLetters.
        /// </summary>
        public char CurrentLetter;

        /// <summary>
        /// _animationShift moves this object's local position during slides, while _animation
        /// pulses one button's scale and lives on that button's GameObject.
        /// </summary>
        private Storyboard _animationShift;
        private Storyboard _animation;
        /// <summary>
        /// Pulse endpoints fixed once in Awake from the big button's starting scale and reused for
        /// both buttons.
        /// </summary>
        private Vector3 _from;
        private Vector3 _to;

        public Action BigLetterAction;
        public Action SmallLetterAction;
        public Action OnLetterMoveComplete;
        public Action OnLetterScale;

        private MediaPlayer _mediaPlayer;

        private void Awake()
        {
            _mediaPlayer = ((Application)EntryPointBase.Current).AppMediaPlayer;
            // Example: a starting scale of (1, 1, 1) gives _from (1, 1, 1) and _to (1.3, 1.3,
            // 1.2), so the pulse grows by 30 percent in x and y.
            Vector3 startScale = BigLetterButton.transform.localScale;

            _from = new Vector3(startScale.x, startScale.y, 1);
            _to = new Vector3(1.3f * startScale.x, 1.3f * startScale.y, 1.2f);
        }

        private void Start ()
        {
            BigLetterButton.Click += (sender, args) =>
            {
                // Taps are dropped while the pair is sliding, so no sound or callback fires for a
                // letter that is leaving the screen.
                if (_animationShift != null && _animationShift.IsEnabled) return;
                OnBigLetterClick();
            };

            SmallLetterButton.Click += (sender, args) =>
            {
                if (_animationShift != null && _animationShift.IsEnabled) return;
                OnSmallLetterClick();
            };
        }

        private void OnDisable()
        {
            Utilities.DestroyAnimations( _animation, _animationShift );
        }

        private void OnBigLetterClick()
        {
            // A tap during a running pulse is ignored, so neither the callback nor the touch sound
            // repeats until the pulse has finished.
            if (_animation != null && _animation.IsEnabled) return;

            if (BigLetterAction != null)
                BigLetterAction();

            StartLetterScale(BigLetterButton.gameObject);
        }

        private void OnSmallLetterClick()
        {
            if (_animation != null && _animation.IsEnabled) return;

            if (SmallLetterAction != null)
                SmallLetterAction();

            StartLetterScale(SmallLetterButton.gameObject);
        }

        private void StartLetterScale(GameObject letter)
        {
            Utilities.DestroyAnimations( _animation );
            _mediaPlayer.PlaySound( "Acts/Naming/letter_touch", false );

            // The storyboard is attached to the tapped button rather than to this controller.
            _animation = letter.AddComponent<Storyboard>();

            // AutoReverse runs the 300 ms ease-in from _from to _to and back, so the button ends
            // at its original scale.
            var scale = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = true,
                Duration = TimeSpan.FromMilliseconds( 300 ),
                From = _from,
                To = _to,
                EasingFunction = new QuinticEase
                {
                    EasingMode = EasingMode.EaseIn
                }
            };

            scale.Tick += (value) => letter.transform.localScale = (Vector3) value;
            _animation.Completed += (sender, args) =>
            {
                if (OnLetterScale != null)
                    OnLetterScale();
            };

            _animation.Children.Add( scale );
            _animation.Begin();
        }

        private void StartAnimation(Vector3 from, Vector3 to)
        {
            // CompleteAnimation clears the flag just before calling this, so it is set again here
            // to stay true across both slides.
            LettersAnimate = true;

            SmallLetter.color = Color.white;
            BigLetter.color = Color.white;
            
            // The new letter appears only now, as the pair enters; during the outgoing slide the
            // old text stays visible.
            BigLetter.text = CurrentLetter.ToString().ToUpper();
            SmallLetter.text = CurrentLetter.ToString();

            Utilities.DestroyAnimations( _animationShift );
            _animationShift = gameObject.AddComponent<Storyboard>();

            var shift = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds( 1000 ),
                From = from,
                To = to,
                EasingFunction = new Linear
                {
                    EasingMode = EasingMode.EaseIn
                }
            };

            shift.Tick += (value) => transform.localPosition = (Vector3) value;
            _animationShift.Completed += (sender, args) =>
            {
                LettersAnimate = false;

                if (OnLetterMoveComplete != null)
                    OnLetterMoveComplete();
            };

            _animationShift.Children.Add( shift );
            _animationShift.Begin();
        }

        /// <summary>
        /// Slides the pair out over one second, then chains StartAnimation to bring it back in, so
        /// OnLetterMoveComplete fires only after the second slide.
        /// </summary>
        public void CompleteAnimation(Vector3 from, Vector3 to)
        {
            Utilities.DestroyAnimations( _animationShift );
            _animationShift = gameObject.AddComponent<Storyboard>();

            LettersAnimate = true;
            var shift = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds( 1000 ),
                From = from,
                To = to,
                EasingFunction = new Linear
                {
                    EasingMode = EasingMode.EaseIn
                }
            };

            shift.Tick += (value) => transform.localPosition = (Vector3) value;
            _animationShift.Completed += (sender, args) =>
            {
                // The pair re-enters from the side opposite its exit. Example: a next step exits
                // to x = -1024, so direction is 1 and it enters from 1024 times the local x scale.
                int direction = to.x >= 0 ? -1 : 1;

                LettersAnimate = false;
                StartAnimation(new Vector3(1024 * transform.localScale.x * direction, 0, 0), Vector3.zero);
            };

            _animationShift.Children.Add( shift );
            _animationShift.Begin();
        }

        public void SetLetters(char letter)
        {
            transform.localPosition = Vector3.zero;

            BigLetter.text = letter.ToString().ToUpper();
            SmallLetter.text = letter.ToString();

            SmallLetter.color = Color.white;
            BigLetter.color = Color.white;
        }

        public void ClearLetters()
        {
            // StartLevel calls this before its first arrow move, so that first outgoing slide
            // shows blank labels.
            BigLetter.text = string.Empty;
            SmallLetter.text = string.Empty;
        }
    }
}
