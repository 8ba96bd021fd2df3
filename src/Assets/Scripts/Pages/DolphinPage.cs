/*
 * Runs the dolphin letter game: balls are labelled with letters, a letter is spoken repeatedly,
 * and the player taps the matching ball. A tap is checked against the asked letter.
 * DolphinController then plays a yes or no chain, and BallController flies the tapped ball along a
 * correct or incorrect path. Two correct answers, or an empty question pool, make the dolphin do a
 * trick and count one progress step, saved in OptionsProvider.DolphinProgress. After three steps,
 * unless the set is finished, the page navigates to rewards. _animationLocked is the shared gate:
 * while it is set, taps are ignored and the repeated prompt waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.NGUI.ProgressTools;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using letters.Scripts.Pages.Dolphin;
using UnityEngine;
using Random = UnityEngine.Random;

namespace letters.Scripts.Pages
{
    public class DolphinPage : LettersGamePageBase
    {
        private const int AmountIncorrectSound = 6;
        /// <summary>
        /// Trick steps needed for the reward and the number of progress bar items; saved progress
        /// at or above it restarts at 0.
        /// </summary>
        private const int IndexForShow = 3;

        public DolphinController Dolphin;
        public BallController BallController;

        public UITexture TextureBg;
        public UITexture TextureDock;

        public ProgressBar ProgressBar;
        public TapHandHint TapHint;

        private readonly List<string> _questions = new List<string>();

        /// <summary>
        /// Restarts the PlayTask coroutine, stopping a running one first so that only one prompt
        /// loop exists.
        /// </summary>
        private Action _playTask;

        private int _indexCorrect;
        private int _questionIndex;
        private int _indexIncorrect;
        private int _indexIncorrectSound;
        private int _currentIntroSound;

        private int _indexTask;

        /// <summary>
        /// Correct taps in this progress cycle, seeded at two per saved step. For example, progress
        /// 1 starts it at 2, and the next correct tap fills 3/6 = 0.5 of the bar.
        /// </summary>
        private int _correctBallsCounter;

        private bool _animationLocked;

        private string _letter;

        private IEnumerator _playTaskCoroutine;
        private RepeatHint _repeatHint;

        protected override void InitPage()
        {
            base.InitPage();

            _playTask = () =>
            {
                if (_playTaskCoroutine != null)
                {
                    StopCoroutine(_playTaskCoroutine);
                }
                _playTaskCoroutine = PlayTask();
                StartCoroutine(_playTaskCoroutine);
            };

            // Assigned rather than added, so that OnBallClick can swap it for reward navigation
            // and then put it back.
            Dolphin.OnNewTask = ShowNewTask;

            // Each return to idle re-arms the tap hint; InitTapHint does nothing if a hint already
            // exists.
            Dolphin.OnIdle += () =>
            {
                InitTapHint(TimeSpan.FromSeconds(10));
            };

            // Taps unlock once the ball finishes its path.
            BallController.OnNewTask += () =>
            {
                _animationLocked = false;
            };

            foreach (var ball in BallController.Balls)
            {
                // Each handler passes its own ball to OnBallClick.
                var currentBall = ball;
                ball.Button.Click += (sender, args) =>
                                      {
                                          OnBallClick(currentBall);
                                      };
            }
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            // Saved progress of 3 or more starts a new cycle at 0.
            if (OptionsProvider.DolphinProgress >= IndexForShow)
            {
                OptionsProvider.DolphinProgress = 0;
            }
            _indexTask = OptionsProvider.DolphinProgress;
            _correctBallsCounter = _indexTask * 2;

            MediaPlayer.PlayUnderwaterSound();
            _indexCorrect = _indexIncorrect = 0;
            LoadBackground();
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();

            ProgressBar.ItemsCount = IndexForShow;
            ProgressBar.DrawProgressItems();
            if (!IsSetFinished)
            {
                ProgressBar.FillProgress(OptionsProvider.DolphinProgress, false);
            }
            else
            {
                ProgressBar.ItemsCount = 0;
                ProgressBar.DestroyProgress();
            }
            ShowNewTask();
            Dolphin.Init();

            // ShowNewTask clears the lock, so the lock is set again here to hold taps and the
            // prompt until PlayIntro finishes.
            _animationLocked = true;
            StartCoroutine(PlayIntro());
            InitTapHint(TimeSpan.FromSeconds(10));
        }

        public override void OnNavigatedFromCompleted()
        {
            // Stops the intro and prompt coroutines and the hint, then frees the textures loaded
            // in LoadBackground.
            StopAllCoroutines();
            StopTapHint();
            UnloadTexture();
            base.OnNavigatedFromCompleted();
        }

        protected override string GetGameName()
        {
            return "Dolphin";
        }

        private void InitTapHint(TimeSpan firstInterval)
        {
            if (_repeatHint != null)
            {
                return;
            }
            // The target is fixed when the hint is created, so the hint keeps pointing at this
            // ball until StopTapHint drops it.
            var ball = BallController.GetCorrectBallTransform(_letter);

            _repeatHint = new RepeatHint(
                gameObject,
                firstInterval,
                TimeSpan.FromSeconds(5),
                100,
                delegate
                {
                    TapHint.Init(ball.position - new Vector3(0, .2f), ball.position, TimeSpan.FromSeconds(.5), false);
                    TapHint.Play();

                    return TimeSpan.FromSeconds(5);
                });
            _repeatHint.StartWithFirstInterval(firstInterval);
        }

        private void StopTapHint()
        {
            if (_repeatHint != null)
            {
                _repeatHint.Stop();
                _repeatHint = null;
                TapHint.Stop();
            }
        }

        private void OnBallClick(Ball ball)
        {
            // Taps are ignored while a sequence runs or before the dolphin reaches its idle loop.
            if (_animationLocked || !Dolphin.IsIdle)
            {
                return;
            }
            StopTapHint();
            ball.Shadow.SetActive(false);
            _animationLocked = true;

            StopRepeatTask();

            if (CheckLetter(ball.Label.text))
            {
                _correctBallsCounter++;
                if (!IsSetFinished)
                {
                    ProgressBar.FillProgress(_correctBallsCounter/6f, true);
                }
                // A trick ends the question set: the dolphin performs, and OnNewTask later calls
                // ShowNewTask for fresh letters. Without a trick, the next question comes from the
                // remaining pool, which ShowTrick keeps non-empty in that case.
                var showTrick = ShowTrick();
                if (showTrick)
                {
                    _indexTask++;
                    if (!IsSetFinished)
                    {
                        OptionsProvider.DolphinProgress = _indexTask;
                    }
                    // At three steps, the next OnNewTask goes to the rewards page once and then
                    // restores ShowNewTask. The early return keeps the yes chain from starting
                    // twice.
                    if (_indexTask >= IndexForShow && !IsSetFinished)
                    {
                        _indexTask = 0;
                        Dolphin.OnNewTask = () =>
                                                {
                                                    NavigateToRewardsPage(TimeSpan.Zero, 7, null, null);
                                                    Dolphin.OnNewTask = ShowNewTask;
                                                };
                        Dolphin.Yes(true);
                        BallController.Init(ball, true);
                        return;
                    }
                }
                else
                {
                    NewQuestion();
                }
                
                Dolphin.Yes(showTrick);
                BallController.Init(ball, true);
            }
            else
            {
                PlayIncorrect();
                // NewQuestion(true) returns false on the second miss or when the pool is empty,
                // and the dolphin then sails away and later starts a new task. Otherwise the
                // dolphin idles and the same letter is repeated.
                Dolphin.No(NewQuestion(true));
                BallController.Init(ball, false);
            }
        }

        private void LoadBackground()
        {
            TextureBg.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/BG/Full/activity_8_back");
            TextureDock.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/Dolphin/activity_8_back_dock");
        }

        private void UnloadTexture()
        {
            EntryPointBase.ResourcesLoader.Unload(TextureBg.mainTexture);
            EntryPointBase.ResourcesLoader.Unload(TextureDock.mainTexture);
        }

        /// <summary>
        /// Keeps (balls + 1) / 2 random letters from the current set; with 5 balls that is 3. The
        /// first two letters each give two labels (both uppercase in baby mode, else lower and
        /// upper), and these labels also fill the question pool. The third letter gives one label,
        /// in random case outside baby mode, used only as a distractor. The 5 labels are shuffled
        /// and returned.
        /// </summary>
        private List<string> GenerateLetters()
        {
            _questions.Clear();

            var letters = ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet);
            var amount = (BallController.Balls.Count + 1)/2;
            while (letters.Count > amount)
            {
                var index = Random.Range(0, letters.Count);
                letters.RemoveAt(index);
            }
            letters.Shuffle();

            var randomList = new List<string>();

            for (var index = 0; index < amount - 1; index++)
            {
                randomList.Add(OptionsProvider.IsBabyMode ? letters[index].ToString().ToUpper() : letters[index].ToString());
                randomList.Add(letters[index].ToString().ToUpper());
            }
            _questions.AddRange(randomList);

            var letter = Random.Range(0, 2) == 0 && !OptionsProvider.IsBabyMode
                             ? letters[amount - 1].ToString()
                             : letters[amount - 1].ToString().ToUpper();

            randomList.Add(letter);

            randomList.Shuffle();
            return randomList;
        }

        /// <summary>
        /// Counts correct answers toward a trick and also stops the prompt loop. Returns true on
        /// the second correct answer or once the pool is empty.
        /// </summary>
        private bool ShowTrick()
        {
            if (_playTaskCoroutine != null)
            {
                StopCoroutine(_playTaskCoroutine);
            }
            _indexCorrect++;
            return _indexCorrect == 2 || _questions.Count == 0;
        }

        private void ShowNewTask()
        {
            // The count is reset only after a trick, so a single correct answer before a sail-away
            // still counts toward the next task.
            if (_indexCorrect == 2)
            {
                _indexCorrect = 0;
            }
            _indexIncorrect = 0;
            _animationLocked = false;
            var ballLetters = GenerateLetters();
            for (var index = 0; index < BallController.Balls.Count; index++)
            {
                BallController.Balls[index].Init(ballLetters[index]);
            }
            NewQuestion();
        }

        private bool CheckLetter(string letter)
        {
            // In baby mode every ball counts as correct and its letter is spoken.
            var correctLetter = OptionsProvider.IsBabyMode ? true : letter == _letter;

            if (OptionsProvider.IsBabyMode)
            {
                MediaPlayer.PlaySound("BigLetters/" + CheckPrefix(letter.ToLower()), false);
            }

            // The tapped label leaves the pool whether it was right or wrong. Only its first copy
            // is removed, so a letter listed twice (both uppercase in baby mode) can be asked
            // again.
            for (var index = 0; index < _questions.Count; index++)
            {
                if (_questions[index] != letter)
                {
                    continue;
                }
                _questions.RemoveAt(index);
                break;
            }
            return correctLetter;
        }

        private void StopRepeatTask()
        {
            if (_playTaskCoroutine != null)
            {
                StopCoroutine(_playTaskCoroutine);
            }
        }

        /// <summary>
        /// Without incorrect, it picks a random letter from the pool, which must not be empty. With
        /// incorrect, it keeps the letter and repeats it after the first miss. On the second miss
        /// or an empty pool it resets the miss count and returns false.
        /// </summary>
        private bool NewQuestion(bool incorrect = false)
        {
            if (incorrect)
            {
                _indexIncorrect++;
                if (_indexIncorrect == 2 || _questions.Count == 0)
                {
                    _indexIncorrect = 0;
                    return false;
                }
                _playTask();
            }
            else
            {
                _questionIndex = Random.Range(0, _questions.Count);
                _letter = _questions[_questionIndex];

                _playTask();
            }
            return true;
        }

        private void PlayIncorrect()
        {
            // Cycles through Incorrect_0 to Incorrect_5.
            if (_indexIncorrectSound >= AmountIncorrectSound)
            {
                _indexIncorrectSound = 0;
            }
            MediaPlayer.PlaySound("Acts/Dolphin/Incorrects/Incorrect_" + _indexIncorrectSound);

            _indexIncorrectSound++;
        }

        private IEnumerator PlayIntro()
        {
            // Across visits the intro number cycles from 1 to 4; baby mode always uses 2.
            _currentIntroSound++;
            if (_currentIntroSound > 4)
            {
                _currentIntroSound = 1;
            }
            yield return new WaitForSeconds(2);
            var soundPath = "Acts/Dolphin/Dolphin_Intro" + (OptionsProvider.IsBabyMode ? 2 : _currentIntroSound);
            MediaPlayer.PlaySound(soundPath);
            // Taps unlock only after the intro has finished playing.
            yield return new WaitForSeconds((float) MediaPlayer.GetSoundDuration(soundPath).TotalMilliseconds/1000);
            _animationLocked = false;
        }

        private IEnumerator PlayTask()
        {
            yield return new WaitForSeconds(1.5f);
            // The letter is captured once, so a new question needs a new coroutine started through
            // _playTask.
            var letter = _letter;

            var sizeLetter = "alphabet/";
            // A letter equal to its uppercase form gets the uppercase prompt, and any other gets
            // the lowercase one.
            sizeLetter += letter.ToUpper() == letter ? "upper" : "lower";

            while (true)
            {
                // While locked, the loop polls every half second. Once free, it speaks (outside
                // baby mode) and waits 9 s before repeating.
                if (!_animationLocked)
                {
                    if (!OptionsProvider.IsBabyMode)
                    {
                        MediaPlayer.PlaySoundsLine(sizeLetter, "BigLetters/" + CheckPrefix(letter.ToLower()));
                    }
                    yield return new WaitForSeconds(9);
                }
                else
                {
                    yield return new WaitForSeconds(.5f);
                }
            }
        }
    }
}
