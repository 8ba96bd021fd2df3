/*
 * Base for the letter game pages: on first navigation it gets the app's media player, options and
 * language prefix, then on every visit it logs analytics events, reads whether the current set is
 * finished and switches audio to the activity music. It also records reward-related progress and
 * navigates to RewardsPage after a delay; subclasses supply the game name used in event names.
 */
using System;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using UnityEngine;
using Application = letters.Scripts.Application;

namespace letters.Scripts.Pages
{
    public abstract class LettersGamePageBase : PageBase
    {
        public PageBase RewardsPage;

        protected MediaPlayer MediaPlayer;
        protected OptionsProvider OptionsProvider;
        /// <summary>
        /// Whether the current letter set is complete, read again on every navigation to the page.
        /// </summary>
        protected bool IsSetFinished;
        private string _prefix;

        public Material[] Spine;
        #region Events

        protected bool _isFirstRun = true;

        public override void OnNavigatedTo(object arg)
        {
            // InitPage runs once and before any use of OptionsProvider or MediaPlayer, so
            // subclasses that call this base method first can rely on them.
            if (_isFirstRun)
            {
                _isFirstRun = false;
                InitPage();
            }

            base.OnNavigatedTo(arg);
            FlurryAgent.Instance.logEvent(OptionsProvider.IsBabyMode ? "baby_mode_activity_started" : String.Format("Start {0} page", GetGameName()));

            IsSetFinished = OptionsProvider.GetlettersSetProgress(OptionsProvider.CurrentLettersSet);
            MediaPlayer.StopAllSounds();
            MediaPlayer.StopBackgroundSound();
            MediaPlayer.PlayBackgroundMusic("Sounds/BackgroundMusic/ActivitySound", true);
        }

        public override void OnNavigatedFrom()
        {
            MediaPlayer.StopBackgroundMusic();
            MediaPlayer.StopBackgroundSound();
            MediaPlayer.StopAllSounds();
            MediaPlayer.Clear();
            FlurryAgent.Instance.logEvent(String.Format("Closed {0} page", GetGameName()));
            base.OnNavigatedFrom();
        }

        protected abstract string GetGameName();

        #endregion

        #region Page Init

        protected virtual void InitPage()
        {
            var app = (Application)EntryPointBase.Current;
            MediaPlayer = app.AppMediaPlayer;
            OptionsProvider = app.AppOptions;
            _prefix = app.PrefixLanguage;
        }


        #endregion

        #region Other

        protected string CheckPrefix(string letter)
        {
            // Only the letter z, in either case, gets the language prefix appended; every other
            // letter is returned unchanged.
            return letter.ToLower() == "z" ? letter + _prefix : letter;
        }

        protected void NavigateToRewardsPage(TimeSpan delay, int activityIndex, Action startAction = null, Action endAction = null)
        {
            if (startAction != null)
            {
                startAction();
            }

            // For an unfinished set outside baby mode, records whether this activity was already
            // reached (CurrentOpenActivity at or beyond activityIndex); otherwise clears that flag
            // and saves the ship progress, which after the -1 and ++ equals the value read.
            if (!OptionsProvider.GetlettersSetProgress(OptionsProvider.CurrentLettersSet) && !OptionsProvider.IsBabyMode)
            {
                OptionsProvider.IsSameActivity = OptionsProvider.CurrentOpenActivity >= activityIndex;
            }
            else
            {
                var progress = OptionsProvider.GetShipProgress(OptionsProvider.CurrentLettersSet) - 1;
                progress++;
                OptionsProvider.IsSameActivity = false;
                OptionsProvider.SaveShipProgress(OptionsProvider.CurrentLettersSet, progress);
            }
            // delay.Seconds is only the whole-seconds part of the TimeSpan, e.g. 2.5 s waits 2 s.
            StartCoroutine(Navigate(delay.Seconds, endAction));
        }

        /// <summary>
        /// The optional action runs after the wait, just before RewardsPage is shown.
        /// </summary>
        private System.Collections.IEnumerator Navigate(float delay, Action action = null)
        {
            yield return new WaitForSeconds(delay);
            if (action != null)
            {
                action();
            }
            EntryPointBase.NavigationController.NavitageTo(RewardsPage);
        }

        #endregion
    }
}
