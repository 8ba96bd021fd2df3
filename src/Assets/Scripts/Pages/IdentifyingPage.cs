/*
 * Runs a letter-finding game: each word is chosen to contain a letter not yet asked in the current
 * set, its letters are laid out as tappable labels, and the child taps every occurrence of that
 * letter. CreateWord picks the word, SetWordLetters builds and animates the labels, and
 * OnLettersClick sends taps to CorrectAnswer or IncorrectAnswer. Correct taps fill a progress bar,
 * and after NeedToReward rounds the page goes to the rewards page unless the set is already
 * finished. Baby mode marks target letters in advance, ignores wrong taps and skips the spoken
 * reminders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.NGUI.ProgressTools;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;
using letters.Scripts.Pages.Identifying;
using UnityEngine;

namespace letters.Scripts.Pages
{
    public class IdentifyingPage : LettersGamePageBase
    {
        /// <summary>
        /// Set once every target letter of the word is found; the callback given to LettersSwim
        /// reads and clears it to move on instead of asking the question again.
        /// </summary>
        private bool _showNextWord = false;

        /// <summary>
        /// The target letter as a lowercase one-character string; all label matching lowercases the
        /// label text before comparing with it.
        /// </summary>
        private string _question;
        private int _wordDirection;

        private float _offset;
        private int _amountLetters;
        /// <summary>
        /// How many times the target letter occurs in the current word; the word is done when
        /// _indexQuestionsLetters, the count tapped so far, reaches it.
        /// </summary>
        private int _amountQuestionsLetters;
        /// <summary>
        /// Completed rounds toward the reward, restored from OptionsProvider.IdentifyingProgress
        /// and compared with NeedToReward.
        /// </summary>
        private int _amountCorrectAnswer;
        private int _indexQuestionsLetters;
        private string _word;

        /// <summary>
        /// Letters of the current set not yet asked in this round; GetNextAnswer removes from it
        /// and CorrectAnswer refills it when a round ends.
        /// </summary>
        private List<char> _lettersList;
        private readonly List<char> _letters;
        /// <summary>
        /// GameObjects of labels already counted as correct, so a second tap on the same label is
        /// not counted again.
        /// </summary>
        private readonly List<GameObject> _answer;
        private readonly List<UILabel> _labelList;

        private readonly List<Vector3> _containerLettersPosition;
        /// <summary>
        /// Correct taps since the page opened; each multiple of the set size ends a round.
        /// </summary>
        private int _letterSetCounter;
        /// <summary>
        /// Correct taps including those implied by restored rounds; it is the numerator of the
        /// progress bar fraction.
        /// </summary>
        private int _progressBarCounter;
        private RepeatHint _repeatHint;

        /// <summary>
        /// Rounds needed before the rewards page, and also the number of progress bar segments.
        /// </summary>
        private const int NeedToReward = 3;

        private DispatcherTimer _timer;
        public Identifying.IdentifyingAnimations Animations;
        public UITexture Background;
        public GameObject ContainerBubble;
        public ProgressBar ProgressBar;
        public UILabel Letter;
        public TapHandHint TapHint;

        public IdentifyingPage()
        {
            _lettersList = new List<char>();
            _letters = new List<char>();
            _answer = new List<GameObject>();
            _labelList = new List<UILabel>();
            // Letter container positions, indexed by Animations.ShellImage - 1; CreateWord mirrors
            // the x value for one of the two directions.
            _containerLettersPosition = new List<Vector3>
            {
                new Vector3(-220, -185),
                new Vector3(-410, -150)
            };
        }

        #region Events

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            Animations.Init();
            BubbleFactory.Init(ContainerBubble, gameObject, 600, 20);
            // Starting at -1 makes the first CreateWord use the unmirrored container position,
            // after which the direction flips to 1.
            this._wordDirection = -1;
            Background.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/BG/activity_4_back");
            Background.depth = 0;
            Background.width = 2048;
            Background.height = 1536;
            // A new list is built so removals in GetNextAnswer leave the set's own letter list
            // untouched.
            _lettersList = new List<char>(ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet));
            // A saved value that already reached the reward means a finished cycle, so counting
            // starts again from zero.
            if (OptionsProvider.IdentifyingProgress >= NeedToReward)
            {
                OptionsProvider.IdentifyingProgress = 0;
            }
            _letterSetCounter = 0;

            // A finished set keeps no progress; otherwise the counters resume, e.g. 2 saved rounds
            // with a 5-letter set give a progress counter of 10.
            if (IsSetFinished)
            {
                _amountCorrectAnswer = 0;
                _progressBarCounter = 0;
            }
            else
            {
                _amountCorrectAnswer = OptionsProvider.IdentifyingProgress;
                _progressBarCounter = _amountCorrectAnswer * _lettersList.Count;
            }
            MediaPlayer.PlayUnderwaterSound();
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();
            // The first word is built only after navigation completes; the bar gets NeedToReward
            // segments, filled from saved rounds or removed entirely for a finished set.
            CreateWord();
            ProgressBar.ItemsCount = NeedToReward;
            ProgressBar.DrawProgressItems();

            if (!IsSetFinished)
            {
                ProgressBar.FillProgress(OptionsProvider.IdentifyingProgress, false);
            }
            else
            {
                ProgressBar.ItemsCount = 0;
                ProgressBar.DestroyProgress();
            }
        }

        public override void OnNavigatedFrom()
        {
            // Hints and labels are torn down, and coroutines such as a pending rewards navigation
            // are stopped, before the base page stops the audio.
            if (_repeatHint != null)
            {
                _repeatHint.Stop();
            }
            foreach (var label in _labelList)
            {
                Destroy(label.gameObject);
            }
            _labelList.Clear();
            StopAllCoroutines();

            // The background loaded in OnNavigatedTo is released here, so every visit loads it
            // again.
            EntryPointBase.ResourcesLoader.Unload(Background.mainTexture);

            base.OnNavigatedFrom();
        }

        protected override string GetGameName()
        {
            // The base page builds its analytics event names from this value.
            return "Idetifying";
        }

        public override void OnNavigatedFromCompleted()
        {
            if (BubbleFactory.TimerBubbles != null)
            {
                BubbleFactory.TimerBubbles.Stop();
            }

            Animations.UnloadResources();
            BubbleFactory.Clear();
            base.OnNavigatedFromCompleted();
        }

        #endregion

        #region Hints
        /// <summary>
        /// Starts a repeating hand hint toward tr, first after delay seconds and then every delay
        /// seconds as returned by the callback; the hand slides in from just below-left of the
        /// target, and a destroyed target skips the animation while the schedule keeps running.
        /// </summary>
        private void InitTapHint(Transform tr, double delay = 5)
        {
            _repeatHint = new RepeatHint(gameObject, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(delay), 100, () =>
            {
                if (tr != null)
                {
                    TapHint.Init(tr.position - new Vector3(0.2f, 0.2f), tr.position, TimeSpan.FromSeconds(0.5), false);
                    TapHint.Play();
                }
                return TimeSpan.FromSeconds(delay);
            });

            _repeatHint.StartWithFirstInterval(TimeSpan.FromSeconds(delay));
        }

        /// <summary>
        /// Replaces any existing timer with a fresh one that replays the spoken question every 10
        /// seconds; calling it after each tap restarts the 10-second count.
        /// </summary>
        private void RepeatQuestion()
        {
            if (_timer != null)
            {
                Destroy(_timer);
            }
            _timer = gameObject.AddComponent<DispatcherTimer>();
            _timer.Interval = TimeSpan.FromSeconds(10);
            _timer.DestroyOnDisable = true;
            _timer.StopOnDisable = true;
            _timer.Tick += (sender, args) =>
            {
                MediaPlayer.PlaySound("Acts/Identifying/Finds/find_" + CheckPrefix(_question), false);
            };
            _timer.Stop();
            _timer.Begin();
            _timer.IsLooped = true;
        }

        /// <summary>
        /// Destroys the hint's timer component as well as stopping it, and halts any hand animation
        /// in progress.
        /// </summary>
        private void StopTapHint()
        {
            if (_repeatHint != null)
            {
                Destroy(_repeatHint.Timer);
                _repeatHint.Stop();
                TapHint.Stop();
            }
        }

        private void StopRepeatQuestion()
        {
            // Setting the field to null lets RepeatQuestion and later calls see that no timer
            // exists.
            if (_timer != null)
            {
                Destroy(_timer);
                _timer = null;
            }
        }

        #endregion

        #region Next Word
        private void ShowRewardOrNextWord()
        {
            // After NeedToReward rounds the count resets; an unfinished set stops all reminders
            // and leaves for the rewards page, while a finished set goes on to another word.
            if (_amountCorrectAnswer >= NeedToReward)
            {
                _amountCorrectAnswer = 0;
                if (!IsSetFinished)
                {
                    StopRepeatQuestion();
                    StopTapHint();
                    NavigateToRewardsPage(TimeSpan.Zero, 5);
                    return;
                }
            }
            CreateWord();
        }

        private void CreateWord()
        {
            // Order matters: the container is placed for the current direction before the flip,
            // then the element starts off screen on the new side, e.g. direction 1 with ShellImage
            // 1 puts the letters at x 220 and the element at -Screen.width.
            Animations.LoadCat(_wordDirection);
            Animations.AnimationLettersCompleted = false;
            var posCont = _containerLettersPosition[Animations.ShellImage - 1];
            Animations.ContainerLetters.transform.localPosition = _wordDirection == 1 ? new Vector3(-posCont.x, posCont.y) : posCont;
            _wordDirection *= -1;
            Animations.ContainerElement.transform.localPosition = new Vector3(_wordDirection * Screen.width, 0, 0);
            // Shuffling before every pick makes GetNextAnswer take a random qualifying word.
            Words.AllWords.Shuffle();
            var answer = GetNextAnswer();
            _word = answer.Value;
            _question = answer.Key.ToString();
            Debug.Log("# Find letter: " + _question);
            SetWordLetters();
        }

        /// <summary>
        /// Scans the shuffled words character by character for the first letter still in
        /// _lettersList, removes it and returns it lowercased with its word; in baby mode a letter
        /// that occurs more than once in that word, ignoring case, is passed over. If nothing
        /// qualifies it logs the remaining letters, navigates back and returns a default pair.
        /// </summary>
        private KeyValuePair<char, string> GetNextAnswer()
        {
            foreach (var s in Words.AllWords)
            {
                foreach (var c in s)
                {
                    var lowerChar = Char.ToLower(c);
                    if (_lettersList.Contains(lowerChar))
                    {
                        if (OptionsProvider.IsBabyMode && s.Count(x => object.Equals(x.ToString().ToLower(), lowerChar.ToString())) != 1)
                        {
                            continue;
                        }
                        _lettersList.Remove(lowerChar);
                        return new KeyValuePair<char, string>(lowerChar, s);
                    }
                }
            }
            Debug.LogError("ERROR : Identifying page - letters not found (" + new string(_lettersList.ToArray()) + ")");
            EntryPointBase.NavigationController.GoBack();
            return default(KeyValuePair<char, string>);
        }

        #endregion Next Word

        #region Set Letters

        /// <summary>
        /// Measures the word with the template Letter label, then clones one label per character
        /// under the letters container, centres the row and wires each clone's click.
        /// </summary>
        private void SetWordLetters()
        {
            var wordWidth = 0f;
            var prevLabelHalfWidth = 0f;
            _amountQuestionsLetters = 0;
            _indexQuestionsLetters = 0;
            Animations.AnimationLettersCompleted = false;
            _showNextWord = false;

            foreach (var label in _labelList)
            {
                Destroy(label.gameObject);
            }
            _labelList.Clear();

            _amountLetters = _word.Length;
            _letters.Clear();
            for (var i = 0; i < _amountLetters; i++)
            {
                if (_word[i].ToString().ToLower() == _question)
                {
                    _amountQuestionsLetters++;
                }
                _letters.Add(_word[i]);
                Letter.text = _letters[i].ToString();
                wordWidth += Letter.width;
            }
            // Spacing adds 15% of the total letter width spread over the gaps, e.g. four 50-wide
            // letters: width 200, _offset 200*0.15/3 = 10, then wordWidth += 10*4 - 1 gives 239.
            _offset = wordWidth * 0.15f / (_amountLetters - 1);
            wordWidth += _offset * _amountLetters - 1;

            // The row starts at minus half the total width, since prevLabelHalfWidth is still 0
            // here; with 239 the first centre lands at -119.5 + 10 + 25 = -84.5.
            var offsetPosition = new Vector3(-(wordWidth / 2 + prevLabelHalfWidth / 2), 0, 0);

            for (var i = 0; i < _amountLetters; i++)
            {
                _labelList.Add(Instantiate(Letter));
                var letter = _labelList[i];
                letter.transform.parent = Animations.ContainerLetters.transform;
                letter.transform.localScale = Letter.transform.localScale;
                letter.text = _word[i].ToString();

                var collider = letter.gameObject.GetComponent<BoxCollider>();
                // The collider is sized to the label so its whole area is tappable.
                collider.size = new Vector2(letter.width, letter.height);

                offsetPosition = new Vector3(offsetPosition.x, 0);
                // Each centre advances by the previous half width, the gap and this label's half
                // width.
                offsetPosition += new Vector3((prevLabelHalfWidth + _offset + letter.width / 2f), 0, 0);
                letter.transform.localPosition = offsetPosition;
                letter.enabled = true;
                prevLabelHalfWidth = _labelList[i].width / 2f;

                var labelBtn = letter.GetComponent<UIButtonSimpleBase>();
                // Taps do nothing until Animations.AnimationLettersCompleted is true, which this
                // method and CorrectAnswer reset to false.
                labelBtn.Click += (sender, args) =>
                {
                    if (Animations.AnimationLettersCompleted)
                    {
                        OnLettersClick(letter);
                    }
                };
            }
            MediaPlayer.PlaySound("Acts/Identifying/diver_swim_in", false);
            // When the letters finish swimming: if the word was just completed, move on; otherwise
            // play the question and, outside baby mode, start the spoken reminder and a hint at
            // the first target label not yet green.
            Animations.LettersSwim(_wordDirection, () =>
            {
                if (_showNextWord)
                {
                    _showNextWord = false;
                    ShowRewardOrNextWord();
                }
                else
                {
                    Animations.ContainerAnimation(true, CheckPrefix(_question), _wordDirection, () =>
                    {
                        if (!OptionsProvider.IsBabyMode)
                        {
                            RepeatQuestion();
                            var label = _labelList.Find(a => a.text.ToLower() == _question && a.color != Color.green);
                            InitTapHint(label.transform);
                        }
                    });
                }
            });

            // Baby mode marks every target letter green with a white outline up front and hints at
            // each, which also keeps them out of the not-yet-green search in CorrectAnswer.
            if (OptionsProvider.IsBabyMode)
            {
                foreach (var label in _labelList)
                {
                    if (label.text.ToLower() != _question)
                    {
                        continue;
                    }
                    label.color = Color.green;
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(4, 4);
                    label.effectColor = Color.white;
                    InitTapHint(label.transform);
                }
            }
        }

        /// <summary>
        /// Outside baby mode every tap, right or wrong, restarts the 10-second reminder; in baby
        /// mode wrong taps do nothing.
        /// </summary>
        private void OnLettersClick(UILabel letter)
        {
            if (_question == letter.text.ToLower())
            {
                StopTapHint();
                if (!OptionsProvider.IsBabyMode)
                {
                    StopRepeatQuestion();
                    RepeatQuestion();
                }
                CorrectAnswer(letter);
            }
            else if (!OptionsProvider.IsBabyMode)
            {
                IncorrectAnswer(letter);
                StopRepeatQuestion();
                RepeatQuestion();
            }
        }

        private void CorrectAnswer(UILabel letter)
        {
            var letterScript = letter.GetComponent<Identifying.Letter>();
            letterScript.CorrectAnimation(letter);
            letter.color = Color.green;
            letter.effectStyle = UILabel.Effect.Outline;
            letter.effectDistance = new Vector2(4, 4);
            letter.effectColor = Color.white;
            // A label tapped again after being counted only replays how many remain, e.g. 2 of 3
            // found plays more_1, and nothing is counted.
            var isAlreadyAnswer = _answer.Any(answer => answer == letter.gameObject);

            if (isAlreadyAnswer)
            {
                MediaPlayer.PlaySoundsLine(new[] { "More/more_" + (_amountQuestionsLetters - _indexQuestionsLetters) });
            }
            else
            {
                // The hint moves to the next target not yet green; the tapped label was just
                // turned green, so it is excluded.
                var label = _labelList.Find(a => a.text.ToLower() == _question && a.color != Color.green);
                if (label != null)
                {
                    InitTapHint(label.transform);
                }

                _answer.Add(letter.gameObject);
                _indexQuestionsLetters++;
                _letterSetCounter++;
                _progressBarCounter++;

                var lettersList = ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet);
                if (!IsSetFinished)
                {
                    // The bar fraction is correct taps over NeedToReward times the set size, e.g.
                    // 7 taps with a 4-letter set fill 7/12.
                    ProgressBar.FillProgress(_progressBarCounter / (float)(NeedToReward * lettersList.Count), true);
                }

                // Each set-size multiple of taps ends a round: the letter pool is refilled and,
                // unless the set is finished, the round count is saved so a later visit resumes
                // it.
                if (_letterSetCounter % lettersList.Count == 0)
                {
                    _lettersList = new List<char>(lettersList);
                    _amountCorrectAnswer++;
                    if (!IsSetFinished)
                    {
                        OptionsProvider.IdentifyingProgress = _amountCorrectAnswer;
                    }
                }

                // All targets found: praise with the letter's name in baby mode or one of correct1
                // to correct23 otherwise, flag the next word and run the container animation with
                // false; clicks stay disabled until the next word.
                if (_indexQuestionsLetters >= _amountQuestionsLetters)
                {
                    if (OptionsProvider.IsBabyMode)
                    {
                        MediaPlayer.PlaySound("BigLetters/" + CheckPrefix(_question), false);
                    }
                    else
                    {
                        MediaPlayer.PlaySound("Corrects/correct" + UnityEngine.Random.Range(1, 24), true);
                    }

                    _showNextWord = true;
                    Animations.AnimationLettersCompleted = false;
                    Animations.ContainerAnimation(false, CheckPrefix(_question), _wordDirection, null);
                }
                else
                {
                    // Otherwise announce how many targets remain.
                    MediaPlayer.PlaySound("More/more_" + (_amountQuestionsLetters - _indexQuestionsLetters));
                }
            }
        }

        private void IncorrectAnswer(UILabel letter)
        {
            // Other audio is stopped first so the wrong-letter name and the try-again prompt play
            // as a line; the label turns red.
            MediaPlayer.StopAllSounds();
            MediaPlayer.PlaySoundsLine(new[] { "Wrongs/wrong_" + CheckPrefix(letter.text), "TryAgains/try_again_" + CheckPrefix(_question) });
            letter.color = Color.red;
            var letterScript = letter.GetComponent<Identifying.Letter>();
            letterScript.IncorrectAnimation(letter);
        }

        #endregion
    }

}
