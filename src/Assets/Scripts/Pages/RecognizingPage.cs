/*
 * Runs the fishing letter game: a target letter is shown and spoken, fish carrying letters swim
 * past, and the catch button drops a hook to pull one up. Navigation restores saved progress and
 * shows the preloader. The boat animation ends in StartLevel, and StartGame then picks the letter
 * while StartPlay, one second later, restarts the fish spawner and lowers the hook. A catch runs
 * FishCatching, which scores at once through CorrectFish. When the hook's rise completes,
 * FishProcessing either drops a wrong fish or banks a right one. Three right fish move on to the
 * next letter, and finishing every letter opens the rewards page unless the set was already
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NGUI.ProgressTools;
using letters.Scripts.Pages.Recognizing;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Scripts.Pages.Rewards;

using UnityEngine;
using Random = UnityEngine.Random;

namespace letters.Scripts.Pages
{
    public class RecognizingPage : LettersGamePageBase
    {
        /// <summary>
        /// Height where the hook rests under water. It is also passed to the fish factory as its
        /// bottom.
        /// </summary>
        private const float BottomUnderwaterY     = -500;
        private const float DurationBubbleGenerate = 700;
        private const int   AmountCorrectSounds    = 24;

        #region Public Variable

        public RecognizingPreloader  Preloader;
        public FishesFactory FishesFactory;
        public BoatShift     BoatShift;

        public UITexture                  Background;
        public List<UITexture>            FishesPrize = new List<UITexture>();
        public UIButtonSimpleBase         CatchButton;

        public GameObject ContainerStatistic;
        public GameObject ContainerBubble;
        public GameObject ContainerButtonCatch;

        public GameObject Act;
        public GameObject Hook;

        public UILabel LabelName;

        public ProgressBar  ProgressBar;

        public TapHandHint          TapHint;

        public UIButtonSimpleBase   GameField; 

        #endregion

        #region Private Variable

        /// <summary>
        /// Fish component of the latest caught fish. It is used to stop the fish's swim and to drop
        /// it back.
        /// </summary>
        private          Fish               _fish;
        /// <summary>
        /// The caught fish object, or null when the hook carries nothing. FishShiftInHook,
        /// CorrectFish, FishProcessing and IncorrectFish all check for null.
        /// </summary>
        private          GameObject         _catchingFish;
        private          Storyboard         _hookAnimation;
        private          Vector3            _hookStartPosition;
        private          Vector3            _hookEndPosition;
        private          BoxCollider        _hookCollider;
        /// <summary>
        /// Right catches needed per letter, which is also the number of prize icons used.
        /// </summary>
        private          int                _amountFishesPrize    = 3;
        /// <summary>
        /// Right catches so far for the current letter, which is also the index of the next prize
        /// icon to turn green.
        /// </summary>
        private          int                _indexFishesPrize;
        /// <summary>
        /// Index of the current letter in the active set. It is saved as RecognizingProgress.
        /// </summary>
        private          int                _indexCorrectAnswer;
        private          string             _catchingLetter = string.Empty;
        private          string             _question       = string.Empty;
        /// <summary>
        /// While this is true, HookShift does nothing. StartGame clears it after setting the hook's
        /// start and end heights.
        /// </summary>
        private          bool               _showPrizeActive;
        /// <summary>
        /// True from a catch-button drop until its rise completes. While set, animation ticks drag
        /// the caught fish and the completion handler processes the catch.
        /// </summary>
        private          bool               _hookOutScene;
        /// <summary>
        /// True until the first StartPlay, which uses it to play the full intro prompt.
        /// </summary>
        private          bool               _startGame;
        private          IEnumerator        _waitPressedButton;
        private          IEnumerator        _sleepTimer;
        private          Texture2D          _fishGreen;
        private          Texture2D          _fishGray;

        /// <summary>
        /// Number of letters in the current set. One cycle needs three right fish for each letter.
        /// </summary>
        private int _amountCorrectAnswerCycle;
        /// <summary>
        /// Right fish counted across the whole cycle, shown on the bar as a share of cycle × 3.
        /// </summary>
        private int _progressBarCounter;
        /// <summary>
        /// Blocks GameFieldClick prompts until WaitUnlockCatchFishAudio clears it after 5 s.
        /// </summary>
        private bool _lockCatchFishAudio;

        /// <summary>
        /// Looping 10 s timer that repeats the spoken question while the player waits.
        /// </summary>
        private DispatcherTimer _dt;
        private readonly List<string>    _letters   = new List<string>();
        private bool _tapHintComplete;
        private bool _isFirsRun = true;

        #endregion

        #region override AnimateUI Members

        protected override void InitPage()
        {
            base.InitPage();

            // NGUI's onPress fires on both press and release. The handler ignores the state and
            // relies on its hook-animation check.
            UIEventListener.Get(CatchButton.gameObject).onPress += OnCatchButtonClick;

            GameField.Click += GameFieldClick;
        }

        protected override void Update()
        {
            base.Update();

            // Any mouse or touch press restarts the 60 s keep-awake window.
            if(Input.GetMouseButtonDown(0))
            {
                ClickEvent();
            }
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            ContainerStatistic.transform.localPosition = new Vector2(-Screen.width / 2f, Screen.height / 2f);

            // One cycle covers every letter of the chosen set.
            _amountCorrectAnswerCycle = ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet).Count;

            // Saved progress at or past the cycle length starts again from the first letter.
            if(OptionsProvider.RecognizingProgress >= _amountCorrectAnswerCycle)
            {
                OptionsProvider.RecognizingProgress = 0;
            }

            if (!IsSetFinished)
            {
                _indexCorrectAnswer = OptionsProvider.RecognizingProgress;
                // Each finished letter counts three fish, so saved progress 4 gives a counter of
                // 12.
                _progressBarCounter = _indexCorrectAnswer * _amountFishesPrize;
            }
            else
            {
                // Once the set is finished, play starts from the first letter and saved progress
                // is not restored.
                _indexCorrectAnswer = _progressBarCounter = 0;
            }

            ClickEvent();

            Hook.SetActive(false);
            CatchButton.gameObject.SetActive(false);

            // Field-tap prompts stay locked until the first StartPlay starts the unlock coroutine.
            _lockCatchFishAudio = true;


            _startGame = true;

            // The parameterless Init only prepares pooled fish. Spawning starts later, in
            // StartPlay.
            FishesFactory.Init();
            Preloader.Init();
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();

            EntryLevel();

            BoatShift.Init(Preloader.Boat, gameObject);
            // StartLevel runs when the boat animation completes, and OnNavigatedFrom clears this
            // handler.
            BoatShift.BoatAnimationCompleted += StartLevel;

            // The intro voice line plays one second after arrival, while the boat is still moving.
            StartCoroutine(WaitBeforeTask());

            Background.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/BG/activity_3_back");
            Background.depth       = 0;
            Background.width = 2048;
            Background.height = 1536;
        }

        public override void OnNavigatedFrom()
        {
            StopRepeatTask();

            BoatShift.BoatAnimationCompleted = null;

            // Cancels pending coroutines, including the delayed sounds, the lock timer and the
            // sleep timer.
            StopAllCoroutines();

            if (ProgressBar.ItemsCount > 0)
            {
                ProgressBar.DestroyProgress();
            }

            // Releases the textures this page loaded. The fish textures are loaded lazily in
            // StartGame and CorrectFish.
            EntryPointBase.ResourcesLoader.Unload(Background.mainTexture);
            EntryPointBase.ResourcesLoader.Unload(_fishGreen);
            EntryPointBase.ResourcesLoader.Unload(_fishGray);

            base.OnNavigatedFrom();
        }

        public override void OnNavigatedFromCompleted()
        {
            // Restores the device sleep setting that SleepTimer may have overridden.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;

            if(BoatShift.BoatShiftAnimation != null)
            {
                BoatShift.BoatShiftAnimation.Stop();
            }

            // Parks and hides every pooled fish for the next visit.
            FishesFactory.Reset();

            BubbleFactory.Clear();

            Utilities.DestroyAnimations(_hookAnimation);

            base.OnNavigatedFromCompleted();
        }

        protected override string GetGameName()
        {
            return "Recognizing";
        }

        #endregion

        #region Members

        //Ладошка
        private void InitTapHint()
        {
            // Points the hand hint at the catch button's world position.
            TapHint.TargetPosition = CatchButton.transform.position;
            TapHint.Play();
        }

        private void RepeatTask()
        {
            // Each call adds a new timer. The catch button stops the previous one through
            // StopRepeatTask, and the hook's return calls this again.
            _dt = gameObject.AddComponent<DispatcherTimer>();
            _dt.Interval = TimeSpan.FromSeconds(10);
            // The timer stops and removes itself when this object is disabled.
            _dt.DestroyOnDisable = true;
            _dt.StopOnDisable = true;

            _dt.Tick += (sender, args) =>
            {
                // Each tick reads _question when it fires, so after a letter change the new letter
                // is spoken.
                MediaPlayer.PlaySound("Acts/Recognizing/Catches/catch_" + CheckPrefix(_question), false);
            };

            _dt.Stop();
            _dt.Begin();
            _dt.IsLooped = true;
        }

        private void StopRepeatTask()
        {
            if(_dt != null)
            {
                _dt.Stop();
                Destroy(_dt);
            }
        }

        private void ClickEvent()
        {
            // Stops the running SleepTimer before starting a fresh 60 s one, so only the latest
            // press counts.
            if (_sleepTimer != null)
            {
                StopCoroutine(_sleepTimer);
                _sleepTimer = null;
            }

            _sleepTimer = SleepTimer();
            StartCoroutine(_sleepTimer);
        }

        private IEnumerator SleepTimer()
        {
            // The screen stays on for 60 s after the last press, then goes back to the system
            // setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            yield return new WaitForSeconds(60);

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        private IEnumerator WaitBeforeTask()
        {
            yield return new WaitForSeconds(1);

            MediaPlayer.PlaySound("Acts/Recognizing/cat_1", true);
        }

        private void EntryLevel()
        {
                // Baby mode adds 26 empty labels, so fish show no letters. Otherwise it adds one
                // lowercase string per char from 'a' up to, but not including, 'z'.
                _letters.Clear();

            if(OptionsProvider.IsBabyMode)
            {
                for(var i = 0; i < 26; i++)
                {
                    _letters.Add(string.Empty);
                }
            }
            else
            {
                for(var i = 'a'; i < 'z'; i++)
                {
                    _letters.Add((i).ToString());
                }
            }

                // Act stays hidden until StartLevel.
                Act.SetActive(false);
        }

        private void StartLevel()
        {
            // Runs once the boat arrives. It swaps the preloader for the underwater scene and
            // starts the first question.
            Preloader.Destroy();

            Hook.SetActive(false);

            MediaPlayer.StopBackgroundSound();
            MediaPlayer.PlayUnderwaterSound();
            
            BubbleFactory.Init(ContainerBubble, gameObject, DurationBubbleGenerate, 20);

            FishesFactory.FishCathing = null;
            FishesFactory.FishCathing += FishCatching;

            Act.SetActive(true);
            // Set before StartGame, so that call sets the hook heights and disables the hook
            // collider. HookShift is blocked until then.
            _showPrizeActive = true;

            // The hook waits at y 1536, hidden, until StartPlay lowers it.
            Hook.transform.localPosition = new Vector3(0, 1536, 0);

            _catchingFish = null;

            foreach(var uiTexture in FishesPrize)
            {
                uiTexture.enabled = false;
            }

            StartGame();

            CatchButton.gameObject.SetActive(true);


            ProgressBar.ItemsCount = _amountCorrectAnswerCycle;
            ProgressBar.DrawProgressItems();

            // Restores the bar from saved progress. A finished set shows no bar.
            if (!IsSetFinished)
            {
                ProgressBar.FillProgress(OptionsProvider.RecognizingProgress, false);
            }
            else
            {
                ProgressBar.ItemsCount = 0;
                ProgressBar.DestroyProgress();
            }

            RepeatTask();
        }

        /// <summary>
        /// Starts a letter round: the three prize icons turn gray, the question is picked, and
        /// StartPlay runs a second later.
        /// </summary>
        private void StartGame()
        {
            ContainerButtonCatch.SetActive(true);

            _indexFishesPrize = 0;

            // Loaded on first use and kept in the field.
            if(_fishGray == null)
            {
                _fishGray = EntryPointBase.ResourcesLoader.Load<Texture2D>("Images/Recognizing/fish_cartoon_gray");
            }

            for(var i = 0; i < _amountFishesPrize; i++)
            {
                FishesPrize[i].mainTexture = _fishGray;
                FishesPrize[i].enabled     = true;
            }

            if(_showPrizeActive)
            {
                _showPrizeActive = false;

                // The hook rests at -500 under water and is pulled up to 1228.8.
                _hookStartPosition = new Vector3(0, BottomUnderwaterY);
                _hookEndPosition = new Vector3(0, 1228.8f);

                _hookCollider = Hook.GetComponent<BoxCollider>();
                _hookCollider.enabled = false;
            }

            GenerateQuestion();

            StartCoroutine(WaitPlaySound());
        }

        private IEnumerator WaitPlaySound()
        {
            yield return new WaitForSeconds(1);

            StartPlay();
        }

        private void StartPlay()
        {
            // Restarts the spawner with the new question, so later fish carry the new target
            // letter.
            FishesFactory.Init(_letters, _question, new Vector2(2048, 1536), BottomUnderwaterY);

            var time = TimeSpan.FromMilliseconds(2400);

            // Unless the hook is already shown, it is lowered from 1024 to its rest height over
            // 2.4 s.
            if(!Hook.activeSelf)
            {
                HookShift(1024, _hookStartPosition.y, time);
            }

            // The first round plays the intro followed by the question, and unlocks field-tap
            // prompts 5 s later. Later rounds repeat only the question, and not in baby mode.
            if(_startGame)
            {
                _startGame = false;

                MediaPlayer.PlaySoundsLine("Acts/Recognizing/fishing_1", "Acts/Recognizing/Catches/catch_" + CheckPrefix(_question));

                TapHint.Play();

                StartCoroutine(WaitUnlockCatchFishAudio());

            }
                    else if (!OptionsProvider.IsBabyMode)
                    {
                        MediaPlayer.PlaySound("Acts/Recognizing/Catches/catch_" + CheckPrefix(_question), false);
                    }

                    // The tap hint at the catch button is shown only on the first StartPlay of
                    // this page instance.
                    if (!_tapHintComplete)
                    {
                        _tapHintComplete = true;
                        InitTapHint();
                    }
        }

        private string GenerateLetter()
        {
            // Uses the set's letter at the current answer index. Baby mode upper-cases it.
            var result = ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet)[_indexCorrectAnswer].ToString();

            return OptionsProvider.IsBabyMode ? result.ToUpper() : result;
        }

        private void GenerateQuestion()
        {
            _question      = GenerateLetter();
            LabelName.text = _question;
        }

        private void FishCatching(GameObject go, string labelFish)
        {
            // Handles a fish reaching the hook. The fish is rotated -90° about z, and the hook is
            // moved to its height and pulled with it up to 1228.8 over 1.6 s.
            _catchingFish = go;

            MediaPlayer.PlaySound("Acts/Recognizing/fish_catch",false);

            _catchingFish.transform.eulerAngles         = new Vector3(0, 0, -90);
            // Moving the hook object to the fish's height makes the new rise start where the fish
            // was caught.
            _hookCollider.gameObject.transform.localPosition = new Vector3(0, go.transform.localPosition.y);

            if(_hookAnimation != null)
            {
                UnityEngine.Object.Destroy(_hookAnimation);
                _hookAnimation = null;
            }

            var time = TimeSpan.FromMilliseconds(1600);

            _fish = _catchingFish.GetComponent<Fish>();
            _fish.AnimationX.Stop();
            _fish.AnimationY.Stop();

            _catchingLetter = labelFish;

            // The fish's skeleton animates three times faster while hauled, and the end action
            // resets it when the rise finishes.
            _fish.Skeleton.timeScale = 3f;

            HookShift(_hookCollider.gameObject.transform.localPosition.y, _hookEndPosition.y, time, () => { _fish.Skeleton.timeScale = 1f; });

            // Scoring and sounds happen at the moment of the catch. Removing or dropping the fish
            // waits until FishProcessing runs at the end of the rise.
            CorrectFish();
        }

        private void OnCatchButtonClick(GameObject go, bool state)
        {
            // Cancels any pending coroutine stored for a button press.
            if(_waitPressedButton != null)
            {
                StopCoroutine(_waitPressedButton);
                _waitPressedButton = null;
            }

            // A drop starts only when no hook animation exists or the current one is not enabled,
            // so other presses are ignored.
            if(_hookAnimation == null || !_hookAnimation.IsEnabled)
            {
                StopRepeatTask();
            
                // The collider is turned on only for a button drop, and every hook completion
                // turns it off again.
                _hookCollider.enabled = true;
                _hookOutScene         = true;

                var time = TimeSpan.FromMilliseconds(2000);
                HookShift(_hookStartPosition.y, _hookEndPosition.y, time);
            }
        }

        /// <summary>
        /// Moves the hook's y linearly from 'from' to 'to' over 'time', replacing any running hook
        /// animation.
        /// </summary>
        private void HookShift(float from, float to, TimeSpan time, Action endAction = null)
        {
            // Blocked until StartGame has set the hook heights.
            if(this._showPrizeActive)
            {
                return;
            }

            if(_hookAnimation != null)
            {
                UnityEngine.Object.Destroy(_hookAnimation);
                _hookAnimation = null;
            }

           MediaPlayer.PlaySound("Acts/Recognizing/fishing_rope", 0.2f, false, true);

            Hook.transform.localPosition = new Vector3(0, from, 0);
            Hook.SetActive(true);

            _hookAnimation = gameObject.AddComponent<Storyboard>();
            Assets.FenvilorLib.Unity3D.Animations.DoubleAnimation animationTween;

            animationTween = new Assets.FenvilorLib.Unity3D.Animations.DoubleAnimation
            {
                            RepeatForever = false,
                            AutoReverse   = false,
                            Duration      = time,
                            From          = from,
                            To            = to,
                            EasingFunction = new Linear { EasingMode = Assets.FenvilorLib.Unity3D.Animations.EasingFunction.EasingMode.EaseIn }
            };

            animationTween.Tick += value =>
                                   {
                                       // While a button drop is in flight, each step also carries
                                       // any caught fish 50 units above the hook.
                                       Hook.transform.localPosition = new Vector3(0, (float)value);

                                       if(_hookOutScene)
                                       {
                                           FishShiftInHook(Hook.transform.localPosition);
                                       }
                                   };

            _hookAnimation.Completed += (sender, args) =>
                                        {
                                            if(endAction != null)
                                            {
                                                endAction();
                                            }

                                            MediaPlayer.StopSound("Acts/Recognizing/fishing_rope");

                                            // The collider goes off at the end of every move, so
                                            // the return trip cannot catch fish.
                                            _hookCollider.enabled = false;

                                            // Only a button drop's completion processes the catch
                                            // and sends the hook back down, from 1024 to -500 over
                                            // 3 s. That return starts with _hookOutScene false, so
                                            // its own completion only stops the rope sound.
                                            if(_hookOutScene)
                                            {
                                                FishProcessing();
                                                _hookOutScene = false;

                                                var timeTo = TimeSpan.FromMilliseconds(3000);
                                                HookShift(1024, _hookStartPosition.y, timeTo);

                                                RepeatTask();
                                            }

                                        };

            _hookAnimation.Children.Add(animationTween);
            _hookAnimation.Begin();
        }

        private void FishProcessing()
        {
            // Outside baby mode, a fish whose lowercased label differs from the question is
            // dropped after 0.8 s. An empty rise also comes here with an empty letter, and
            // IncorrectFish then finds no fish and does nothing.
            if (!OptionsProvider.IsBabyMode && _question != _catchingLetter.ToLower())
            {
                StartCoroutine(IncorrectWait());
            }
            else
            {
                // In baby mode any caught fish is removed here. CorrectFish only scored it if its
                // label equalled the question.
                if (_catchingFish == null)
                {
                    return;
                }


                _catchingFish.SetActive(false);
                _catchingFish = null;

                // The third right fish for this letter clears the icons and moves on to the next
                // letter or ends the cycle.
                if (_indexFishesPrize == _amountFishesPrize)
                {
                    _indexFishesPrize = 0;

                    foreach (var uiTexture in FishesPrize)
                    {
                        uiTexture.enabled = false;
                    }

                    // After the last letter the cycle ends. For an unfinished set the rewards page
                    // opens, and its callback resets saved progress.
                    if (_indexCorrectAnswer >= _amountCorrectAnswerCycle)
                    {
                        _indexCorrectAnswer = 0;

                        if (!IsSetFinished)
                        {
                            this.NavigateToRewardsPage(TimeSpan.Zero, 3, () =>
                                   {
                                       OptionsProvider.RecognizingProgress = 0;
                                   });
                            return;
                        }
                        else
                        {
                            StartGame();
                        }
                    }
                    else
                    {
                        StartGame();
                    }
                }
                else
                {
                    if (!OptionsProvider.IsBabyMode)
                    {
                        // Says how many fish are still needed. For example, one caught out of
                        // three plays more_2.
                        MediaPlayer.PlaySound("More/more_" + (_amountFishesPrize - _indexFishesPrize), false);
                    }
                }
            }

            // Reached on every path except the empty hook on the second branch and the rewards
            // navigation.
            _catchingLetter = string.Empty;
        }

        private void IncorrectFish()
        {
            if(_catchingFish != null)
            {
                // The stored Fish component is sent off, and clearing _catchingFish stops later
                // hook ticks from moving it.
                _fish.IncorrectFishShift();
                MediaPlayer.PlaySound("Acts/Recognizing/fish_drop_in_water",false);
                _catchingFish = null;
            }
        }

        private IEnumerator IncorrectWait()
        {
            // The wait lets the hook's return start before the fish falls.
            yield return new WaitForSeconds(0.8f);
            IncorrectFish();
        }

        private void CorrectFish()
        {
            if(_catchingFish == null)
            {
                return;
            }

            // Loaded on first use and kept in the field.
            if(_fishGreen == null)
            {
                _fishGreen = EntryPointBase.ResourcesLoader.Load<Texture2D>("Images/Recognizing/fish_cartoon_green");
            }

            if(!string.IsNullOrEmpty(_catchingLetter) && _question == _catchingLetter)
            {
                // A right fish turns the next prize icon green and adds one to the cycle counter.
                FishesPrize[_indexFishesPrize].mainTexture = _fishGreen;
                _indexFishesPrize++;

                _progressBarCounter++;

                if(!IsSetFinished)
                {
                    // For example, with 5 letters and a counter of 7, the bar fills to 7 / 15 ≈
                    // 0.47.
                    ProgressBar.FillProgress((float)_progressBarCounter / (_amountCorrectAnswerCycle * _amountFishesPrize), true);
                }

                // The third right fish completes the letter. The answer index moves on and is
                // saved unless the set is finished.
                if(_indexFishesPrize == _amountFishesPrize)
                {
                    _indexCorrectAnswer++;

                    if (!IsSetFinished)
                    {
                        OptionsProvider.RecognizingProgress = _indexCorrectAnswer;
                    }
                }

                if (!OptionsProvider.IsBabyMode)
                {
                    // Random.Range(1, 24) picks correct1 to correct23.
                    MediaPlayer.PlaySound("Corrects/correct" + Random.Range(1, AmountCorrectSounds), false);
                }
                else
                {
                    MediaPlayer.PlaySound("BigLetters/" + CheckPrefix(_catchingLetter), false);
                }

            }

            else if (!OptionsProvider.IsBabyMode)
            {
                // Outside baby mode, a wrong catch names the wrong letter, then asks the player to
                // try the question again.
                MediaPlayer.PlaySoundsLine("Wrongs/wrong_" + CheckPrefix(_catchingLetter), "TryAgains/try_again_" + CheckPrefix(_question));
            }
        }

        private void FishShiftInHook(Vector3 position)
        {
            if(_catchingFish == null)
            {
                return;
            }

            _catchingFish.transform.localPosition = new Vector2(position.x, position.y + 50);
        }

        private void GameFieldClick(object sender, EventArgs eventArgs)
        {
            if(_showPrizeActive)
            {
                // While _showPrizeActive is set, tapping the field starts the round instead of
                // replaying the prompt.
                StartGame();
            }
            else
            {
                if(_lockCatchFishAudio)
                {
                    return;
                }

                // Re-locks prompts for 5 s, so taps closer together than that are ignored.
                StartCoroutine(WaitUnlockCatchFishAudio());

                MediaPlayer.PlaySound("Acts/Recognizing/fishing_1", false);

                //Ладошка
                TapHint.Play();
            }
        }

        private IEnumerator WaitUnlockCatchFishAudio()
        {
            _lockCatchFishAudio = true;
            yield return new WaitForSeconds(5);

            _lockCatchFishAudio = false;
        }

        #endregion
    }
}
