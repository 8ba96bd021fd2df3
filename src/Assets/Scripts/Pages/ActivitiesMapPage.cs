/*
 * Shows the activity map for the current letters set and lets the user enter only unlocked
 * activities. On each arrival it reads the set's progress from OptionsProvider. It then sets every
 * MapButton to open, opened or closed, and draws the dotted line leading to the current activity.
 * Until the set is complete, a repeating tap hint points at the current activity. Leaving the page
 * hides the lines, so they are redrawn on the next visit.
 */
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using letters.Scripts.Pages.ActivitiesMap;
using UnityEngine;

namespace letters.Scripts.Pages
{
    public class ActivitiesMapPage : PageBase
    {
        #region Публичные поля и свойства

        public DottedLineController LinesController;

        public List<MapButton> ActivityMenuButtons = new List<MapButton>();

        public TapHandHint TapHint;

        #endregion

        #region Приватные поля и свойства

        /// <summary>
        /// Makes InitPage run only once, so the click handlers are not added again on later visits.
        /// </summary>
        private bool _isFirstRun = true;

        private OptionsProvider _optionsProvider;

        private MediaPlayer _mediaPlayer;

        private RepeatHint _repeatHint;

        #endregion

        #region Публичные методы

        public override void OnNavigatedTo(object arg)
        {
            if (_isFirstRun)
            {
                _isFirstRun = false;
                InitPage();
            }

            base.OnNavigatedTo(arg);

            _mediaPlayer.PlayBackgroundMusic("Sounds/BackgroundMusic/MenuSound", false);
            _mediaPlayer.PlaySeaSound();
        }

        /// <summary>
        /// Hides the lines after leaving, so SetLines can animate them again next time.
        /// </summary>
        public override void OnNavigatedFromCompleted()
        {
            LinesController.HideLines();
            base.OnNavigatedFromCompleted();
        }

        /// <summary>
        /// Button states are set before the lines are drawn, because the drawing callback lights up
        /// the next button.
        /// </summary>
        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();

            CheckOpenActivities();
            InitTapHint();
            SetLines();
        }

        #endregion

        #region Приватные методы

        private void InitPage()
        {
            // Each index is copied into its own local so that every handler captures its own
            // button number.
            _optionsProvider = ((Application)EntryPointBase.Current).AppOptions;
            _mediaPlayer = ((Application)EntryPointBase.Current).AppMediaPlayer;

            for (int i = 0; i < ActivityMenuButtons.Count; i++)
            {
                var index = i;
                ActivityMenuButtons[i].Button.Click += (sender, args) => OnButtonClick(index);
            }
        }

        private void CheckOpenActivities()
        {
            // A completed set unlocks every button and fills all lines between them: for example,
            // five buttons get four lines.
            if (_optionsProvider.GetlettersSetProgress(_optionsProvider.CurrentLettersSet))
            {
                foreach (var button in ActivityMenuButtons)
                {
                    button.Open();
                }

                LinesController.ShowLines(ActivityMenuButtons.Count - 1);
            }
            else
            {
                // Otherwise, with CurrentOpenActivity 2 and four buttons, buttons 0 and 1 become
                // Opened and buttons 2 and 3 become Closed. Button 2 is then switched to Open
                // below. With 0, button 0 is Open and also lit.
                for (int i = 0; i < ActivityMenuButtons.Count; i++)
                {
                    if (i == 0 && _optionsProvider.CurrentOpenActivity == 0)
                    {
                        ActivityMenuButtons[i].Open();
                        ActivityMenuButtons[i].SetBacklight();
                    }
                    else if (i < _optionsProvider.CurrentOpenActivity)
                    {
                        ActivityMenuButtons[i].Opened();
                    }
                    else
                    {
                        ActivityMenuButtons[i].Closed();
                    }
                }

                // CurrentOpenActivity must be a valid index into ActivityMenuButtons.
                ActivityMenuButtons[_optionsProvider.CurrentOpenActivity].Open();
            }
        }

        private void SetLines()
        {
            if (_optionsProvider.CurrentOpenActivity <= 0 || 
                _optionsProvider.GetlettersSetProgress(_optionsProvider.CurrentLettersSet)) return;

            if (_optionsProvider.CurrentOpenActivity - 2 >= 0)
                LinesController.ShowLines(_optionsProvider.CurrentOpenActivity - 1);

            LinesController.DrawLine(0, _optionsProvider.CurrentOpenActivity - 1,
                                     () =>
                                     ActivityMenuButtons[_optionsProvider.CurrentOpenActivity].SetBacklight());
        }

        /// <summary>
        /// Navigation is allowed for the current activity, for earlier ones, or for any activity
        /// once the set is complete. Clicks on other buttons are ignored.
        /// </summary>
        private void OnButtonClick(int index)
        {
            if (index <= _optionsProvider.CurrentOpenActivity ||
                _optionsProvider.GetlettersSetProgress(_optionsProvider.CurrentLettersSet))
            {
                EntryPointBase.NavigationController.NavitageTo(ActivityMenuButtons[index].TargetPage);
            }
        }

        /// <summary>
        /// Starts the hint 5 seconds after arrival and repeats it every 5 seconds. It reads
        /// CurrentOpenActivity each time it fires. No hint is shown for a completed set.
        /// </summary>
        private void InitTapHint()
        {
            if (_optionsProvider.GetlettersSetProgress(_optionsProvider.CurrentLettersSet)) return;

            _repeatHint = new RepeatHint(gameObject, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5), 100,
                () =>
                {
                    TapHint.TargetPosition = ActivityMenuButtons[_optionsProvider.CurrentOpenActivity].transform.position;
                    TapHint.Play();
                    return TimeSpan.FromSeconds(5);
                });

            _repeatHint.StartWithFirstInterval(TimeSpan.FromSeconds(5));
        }

        #endregion
    }
}
