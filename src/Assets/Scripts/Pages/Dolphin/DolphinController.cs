/*
 * Drives the dolphin's and its water's Spine animations as a small state machine: each one-shot
 * animation names a handler that runs on completion and starts the next. Yes and No choose a chain
 * (trick, dive, no, sail away) that always ends in the looping idle, where IsIdle becomes true and
 * OnIdle is raised. The trick and sail-away chains also raise OnNewTask after a fixed delay while
 * the animations carry on.
 */
using System;
using System.Collections;
using Assets.FenvilorLib.Unity3D.Application;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

namespace letters.Scripts.Pages.Dolphin
{
    public class DolphinController : MonoBehaviour
    {
        public SkeletonAnimation Dolphin;
        public SkeletonAnimation Water;
        
        /// <summary>
        /// True only while the looping "idle" animation is set; the page ignores taps otherwise.
        /// </summary>
        public bool IsIdle;
        
        public Action OnNewTask;
        public Action OnIdle;

        /// <summary>
        /// The handler currently subscribed to Complete, kept so that it can be removed before the
        /// next animation replaces it.
        /// </summary>
        private AnimationState.CompleteDelegate _completeEvent;

        private Assets.FenvilorLib.Unity3D.Media.MediaPlayerBase _mediaPlayer;

        private void Awake()
        {
            _mediaPlayer = ((Application)EntryPointBase.Current).AppMediaPlayer;
        }

        private void OnDisable()
        {
            // Detaches the pending handler and clears both skeletons so that no chain continues
            // after the object is disabled.
            Dolphin.state.Complete -= _completeEvent;
            Dolphin.state.ClearTracks();
            Water.state.ClearTracks();
        }

        public void Init()
        {
            _mediaPlayer.PlaySound("Acts/Dolphin/Effects/dolphi_ emerge_from_water", false);
            SetAnimation("dive", false, Idle);
            SetWaterAnimation("water_dive", false);
        }

        public void Yes(bool showTrick)
        {
            if (showTrick)
            {
                SetAnimation("yes", false, Trick);
            }
            else
            {
                SetAnimation("yes", false, Dive);
            }
            SetWaterAnimation("water_yes", false);
        }

        public void No(bool isNewQuestion)
        {
            if (isNewQuestion)
            {
                // A wrong answer that keeps the same question goes back to idle, while the water
                // switches to idle at once.
                SetAnimation("no", false, Idle);
                SetWaterAnimation("water_idle", false);
            }
            else
            {
                SetAnimation("no", false, SailAway);
            }
        }

        /// <summary>
        /// Removing the old handler before subscribing keeps at most one handler attached, so a
        /// completion only continues the chain of the current animation. Looping animations get no
        /// handler, so idle lasts until Init, Yes or No is called.
        /// </summary>
        private void SetAnimation(string animationName, bool loop, AnimationState.CompleteDelegate complete)
        {
            IsIdle = animationName == "idle";
            Dolphin.state.Complete -= _completeEvent;
            _completeEvent = complete;
            Dolphin.state.ClearTracks();
            Dolphin.state.SetAnimation(0, animationName, loop);
            if (!loop)
            {
                Dolphin.state.Complete += complete;
            }
        }

        private void SetWaterAnimation(string animationName, bool loop)
        {
            Water.state.ClearTracks();
            Water.state.SetAnimation(0, animationName, loop);
        }

        private void Idle(AnimationState state, int trackIndex, int loopCount)
        {
            SetAnimation("idle", true, Idle);
            SetWaterAnimation("water_idle", true);
            if (OnIdle != null)
            {
                OnIdle();
            }
        }

        private void Dive(AnimationState state, int trackIndex, int loopCount)
        {
            _mediaPlayer.PlaySound("Acts/Dolphin/Effects/dolphi_ emerge_from_water", false);
            SetAnimation("dive", false, Idle);
            SetWaterAnimation("water_dive", false);
        }

        private void SailAway(AnimationState state, int trackIndex, int loopCount)
        {
            SetAnimation("sail_away", false, Dive);
            SetWaterAnimation("water_sail_away", false);
            // OnNewTask fires three seconds after sail_away starts, whenever the dive and idle
            // that follow it finish.
            StartCoroutine(StartWithDelay(3,
                () =>
                {
                    if (OnNewTask != null)
                    {
                        OnNewTask();
                    }
                }));
        }

        private void Trick(AnimationState animationState, int trackIndex, int loopCount)
        {
            _mediaPlayer.PlaySound("Acts/Dolphin/Effects/dolphin_jumps_out_from_water");
            SetAnimation("trick", false, Dive);
            SetWaterAnimation("water_trick", false);
            // Here the new task is raised two seconds after the trick starts, while the dive back
            // to idle still follows.
            StartCoroutine(StartWithDelay(2,
                () =>
                {
                    if (OnNewTask != null)
                    {
                        OnNewTask();
                    }
                }));
        }

        private IEnumerator StartWithDelay(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }
    }
}
