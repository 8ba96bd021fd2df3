/*
 * Runs the letter-naming activity. Navigating here starts the preloader, whose OnComplete calls
 * Init. Init loads the scrolling underwater background, rebuilds the letter list and the seen
 * letters from the saved NamingProgress, and triggers the first slide. Each arrow press hands a
 * slide to LettersController and scrolls the background. A letter counts as seen, and its name
 * plays, only when its slide completes. Once every letter has been seen, the next arrow press
 * opens the rewards page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.NGUI.ProgressTools;
using letters.Scripts.Pages.Naming;
using UnityEngine;

namespace letters.Scripts.Pages
{
    public class NamingPage : LettersGamePageBase
    {
        private List<char> _lettersList = new List<char>();
        private char _letter;
        /// <summary>
        /// Index into _lettersList; PrepareLevel sets it one before the target, so the automatic
        /// first step lands on the target.
        /// </summary>
        private int _letterIndex;

        public NamingPreloader NamingPreloader;
        public LettersController LettersController;

        public UITexture Underwater;
        public BoxCollider NextButton;
        public BoxCollider PrevButton;
        public GameObject HomeButton;
        public ProgressBar  ProgressBar;

        public TapHandHint TapHint;
        
        /// <summary>
        /// Set to true only by the rewards callback; StartLevel and every finished tap pulse reset
        /// it to false.
        /// </summary>
        private bool _blockClick;
        private const float   DurationAnimation = 1000f;
        private const float   CoefficientShiftBg= 0.2f;
        private const string  UnderwaterTexturePath = "Images/BG/activity_1_dont_scale";
        /// <summary>
        /// Letters seen during this visit; rebuilt from NamingProgress in PrepareLevel and cleared
        /// in OnNavigatedFrom.
        /// </summary>
        private readonly List<char> _showedLetters = new List<char>();

        private RepeatHint _nextButtonHint;
        public GameObject ActivityPanel;
        public GameObject BubbleContainer;
        
        public GameObject BackgroundContainer;
        private Storyboard _backgroundAnimation;

        /// <summary>
        /// Whether the current slide came from a player's arrow press; SetProgress advances the
        /// saved progress only in that case.
        /// </summary>
        private bool _clickEvent;

        /// <summary>
        /// Setting the letter also pushes it to LettersController, so the next incoming slide shows
        /// it.
        /// </summary>
        private char Letter
        {
            set
            {
                _letter = value;
                LettersController.CurrentLetter = _letter;
            }
            get { return _letter; }
        }

        protected override void InitPage()
        {
            base.InitPage();
            // Init runs only after the preloader has played through its waypoints.
            NamingPreloader.OnComplete = Init;

            UIEventListener.Get(NextButton.gameObject).onPress += (go, state) => { if (state) OnArrowClick(1); };
            UIEventListener.Get(PrevButton.gameObject).onPress += (go, state) => { if (state) OnArrowClick(-1); };

            LettersController.BigLetterAction += () => PlayLetterName(true);
            LettersController.SmallLetterAction += () => PlayLetterName(false);

            // Fires after the incoming slide, so the name plays, the arrows return and the letter
            // counts as seen only once it is fully on screen.
            LettersController.OnLetterMoveComplete += () =>
            {
                PlayLetterName(true, true);

                NextButton.enabled = true;
                PrevButton.enabled = true;

                SetProgress();
            };

            LettersController.OnLetterScale += () => _blockClick = false;
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            ProgressBar.gameObject.SetActive(!IsSetFinished);
            HomeButton.SetActive( false );

            NamingPreloader.InitPreloader();
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();
            NamingPreloader.ShowPreloader();
        }

        public override void OnNavigatedFrom()
        {
            StopAllCoroutines();
            _showedLetters.Clear();
            NamingPreloader.UnloadResources();
            
            ActivityPanel.SetActive( false );
            UnloadResources();
            StopAllCoroutines();
            
            base.OnNavigatedFrom();
        }

        protected override string GetGameName()
        {
            return "Naming";
        }

        private void Init()
        {
            MediaPlayer.StopBackgroundSound();
            MediaPlayer.PlayUnderwaterSound();

            ActivityPanel.SetActive(true);
            HomeButton.SetActive(true);

            SetGameplayButtonsVisible( false );
            LettersController.gameObject.SetActive(false);

            CreateUnderwaterBackground();
            PrepareLevel();
            InitProgress();
            StartLevel();
        }

        private void PlayLetterName(bool isBigLetter, bool playOnlyLetter = false)
        {
            // A tap plays the case word and then the letter; an arrival after a slide passes
            // playOnlyLetter and plays only the letter.
            string caseSound = "alphabet/" + (isBigLetter ? "upper" : "lower");
            string letterSound = "BigLetters/" + CheckPrefix(Letter.ToString());

            if (!playOnlyLetter)
                MediaPlayer.PlaySoundsLine(caseSound, letterSound);
            else
                MediaPlayer.PlaySound(letterSound);
        }

        private void InitTapHint( TimeSpan firstInterval)
        {
            // The first hint waits firstInterval; the callback then moves the tap hand onto the
            // next arrow, plays it and returns 7 seconds for the following run.
            _nextButtonHint = new RepeatHint( gameObject, firstInterval , TimeSpan.FromSeconds(7),
                100, () =>
            {
                TapHint.TargetPosition =  NextButton.transform.position;
                TapHint.Play();
                return TimeSpan.FromSeconds(7);
            });               
            _nextButtonHint.StartWithFirstInterval( firstInterval );
        }

        private void StopTapHint()
        {
            TapHint.Stop();
            if (_nextButtonHint != null)
            {
                _nextButtonHint.Stop();
                _nextButtonHint = null;
            }
        }

        private void PrepareLevel()
        {
            _lettersList = ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet);

            // A saved progress at or above the last index restarts at 0. Example: with 5 letters,
            // a progress of 4 resets to 0.
            if (OptionsProvider.NamingProgress >= _lettersList.Count - 1)
                OptionsProvider.NamingProgress = 0;

            if ( !IsSetFinished )
            {
                // Example: a progress of 3 gives index 2, target letter 3 and letters 0 to 2
                // marked as seen, so StartLevel's +1 step shows letter 3.
                _letterIndex = OptionsProvider.NamingProgress - 1;

                Letter = _lettersList[OptionsProvider.NamingProgress];

                // Запоминаем, какие буквы уже показали, чтобы не переключаться на них
                for ( int i = 0; i < OptionsProvider.NamingProgress; i++ )
                    _showedLetters.Add( _lettersList[i] );
            }
            else
            {
                // A finished set starts from the first letter with an empty seen list.
                _letterIndex = -1;
                Letter = _lettersList[0];
            }

            // Устанавливаем буквы
            LettersController.SetLetters(Letter);
        }

        private void StartLevel()
        {
            LettersController.gameObject.SetActive(true);
            SetGameplayButtonsVisible(true);

            BubbleFactory.Init( BubbleContainer, gameObject, 400f, 10 );
            _blockClick = false;
            LettersController.LettersAnimate = false;
            LettersController.ClearLetters();

            // Passing false keeps this automatic step from advancing the saved progress and
            // shortens the first hint delay to 2 seconds.
            OnArrowClick(1, false);
        }


        private void SetGameplayButtonsVisible(bool enable)
        {
            NextButton.gameObject.SetActive(enable);
            PrevButton.gameObject.SetActive(enable);
        }

        private void InitProgress()
        {
            ProgressBar.ItemsCount = _lettersList.Count;
            ProgressBar.DrawProgressItems();

            // The bar is drawn and then torn down for a finished set, leaving it with no progress
            // items.
            if (IsSetFinished)
            {
                ProgressBar.ItemsCount = 0;
                ProgressBar.DestroyProgress();
                return;
            }

            ProgressBar.FillProgress( OptionsProvider.NamingProgress, false);
        }
        
        private void CreateUnderwaterBackground()
        {
            Underwater.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>( UnderwaterTexturePath );
            if ( Underwater.mainTexture != null )
                Underwater.mainTexture.wrapMode = TextureWrapMode.Repeat;
        }

        private void OnArrowClick(int step, bool clickEvent = true)
        {
            // Recorded before the block check, so SetProgress always sees the flag from the latest
            // call.
            _clickEvent = clickEvent;

            if ( _blockClick || LettersController.LettersAnimate )
                return;

            StopTapHint();

            // Both colliders stay disabled until OnLetterMoveComplete enables them again.
            PrevButton.enabled = NextButton.enabled = false;

            // Получаем букву для отображения из списка
            _letterIndex += step;
            // Wraps around the list. Example: with 5 letters, next from index 4 gives 0 and
            // previous from index 0 gives 4.
            if ( _letterIndex >= _lettersList.Count ) _letterIndex = 0;
            if ( _letterIndex < 0 ) _letterIndex = _lettersList.Count - 1;

            // Пройщлись по всем буквам
            if ( !IsSetFinished && _lettersList.All(a => _showedLetters.Contains(a)) )
            {
                OptionsProvider.NamingProgress++;
                NavigateToRewardsPage(TimeSpan.FromSeconds(1), 1, () => _blockClick = true);
                return;
            }

            Letter = _lettersList[_letterIndex];

            // Example: next (step 1) at a local x scale of 1 gives 2048 * -1 / 2 = -1024, sliding
            // the pair out to the left; previous gives +1024.
            var to = new Vector3(2048 * -step / 2f * LettersController.transform.localScale.x, 0, 0);
            LettersController.CompleteAnimation(Vector3.zero, to);

            // Shifts uvRect.x by 0.2 per step, with the sign of the step, over twice the slide
            // duration.
            StartUnderwaterAnimation(CoefficientShiftBg * step);
            
            InitTapHint( TimeSpan.FromSeconds(clickEvent ? 10 : 2));
        }

        private void SetProgress()
        {
            if ( IsSetFinished || _showedLetters.Contains(Letter) )
                return;

            // Сохраняем прогресс
            _showedLetters.Add(Letter);

            // The automatic first slide marks its letter as seen without advancing the saved
            // progress.
            if ( _clickEvent )
                OptionsProvider.NamingProgress++;

            // Рисуем прогресс
            ProgressBar.FillProgress( _showedLetters.Count, true );
        }

        private void StartUnderwaterAnimation(float coefficient)
        {
            float from = Underwater.uvRect.x;
            float to = from + coefficient;

            // Example: a coefficient of 0.2 gives a positionScale of 409.6. A full step moves the
            // bubble reference by about 82 units, passed on as per-tick differences multiplied by
            // 3.
            float positionScale = coefficient * 2048f;
            float prev = from * positionScale;

            _backgroundAnimation = BackgroundContainer.AddComponent<Storyboard>();

            var shift = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds( DurationAnimation * 2 ),
                From = from,
                To = to,
                EasingFunction = new Linear
                {
                    EasingMode = EasingMode.EaseIn
                }
            };

            shift.Tick += (value) =>
            {
                Underwater.uvRect = new Rect( (float) value, 0, 1, 1 );

                // Двигаем пузырьки
                float current = (float) value * positionScale;
                float displacement = current - prev;

                prev = current;

                // Смещаем пузырьки. Смещение примерное.
                BubbleFactory.DisplacementX = displacement * 3;

            };

            _backgroundAnimation.Completed += (sender, args) =>
            {
                // After five 0.2 steps in one direction, x lands near 1 or -1, which tiles like 0,
                // so it is reset. The 0.01 tolerance absorbs float drift from the repeated sums.
                if ( Math.Abs( Math.Abs( Underwater.uvRect.x ) - 1 ) < 0.01f )
                    Underwater.uvRect = new Rect( 0, 0, 1, 1 );
            };

            _backgroundAnimation.Children.Add(shift);
            _backgroundAnimation.Begin();
        }

        private void UnloadResources()
        {
            Utilities.DestroyAnimations(_backgroundAnimation);

            if ( BubbleFactory.TimerBubbles != null )
                BubbleFactory.TimerBubbles.Stop();
            BubbleFactory.Clear();
            
            EntryPointBase.ResourcesLoader.Unload( Underwater.mainTexture);
        }
    }
}
