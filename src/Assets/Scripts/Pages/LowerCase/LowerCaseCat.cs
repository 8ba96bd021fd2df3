/*
 * Plays a cat's jump onto a raft as a chain of Spine animations, jump_stand, jump_preparation,
 * jump_jump and swim, each started from the previous one's Complete event. During jump_jump a
 * storyboard tweens the object to the local origin, and half a second later MoveDownRaft is
 * invoked; Complete is raised once swim starts. Init resets the cat to a looping idle pose first,
 * and OnDisable clears the tracks, the pending handler and the storyboard if the chain is cut
 * short.
 */
using System;
using System.Collections;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using Spine.Unity;
using UnityEngine;

namespace letters.Scripts.Pages.LowerCase
{
    public class LowerCaseCat : MonoBehaviour
    {
        public SkeletonAnimation Cat;
        public Action Complete;
        public Action MoveDownRaft;

        private Storyboard _storyboard;
        /// <summary>
        /// The last complete handler subscribed, kept so OnDisable can unsubscribe it.
        /// </summary>
        private Spine.AnimationState.CompleteDelegate _completeEvent;

        private void OnDisable()
        {
            Cat.state.ClearTracks();
            Cat.state.Complete -= _completeEvent;
            Utilities.DestroyAnimations(_storyboard);
        }

        #region Init Animation

        public void Init()
        {
            Cat.state.ClearTracks();
            Cat.state.SetAnimation(0, "idle", true);
            Cat.transform.localPosition = new Vector2(-350, 320);
        }

        public void StartAnimation()
        {
            // Each step's handler removes itself before setting the next one, so every handler
            // runs once per chain.
            SetAnimation("jump_stand", false, Prepare);
        }

        #endregion

        #region Animation

        private void SetAnimation(string animationName, bool loop, Spine.AnimationState.CompleteDelegate complete)
        {
            // Clearing tracks first stops the previous animation; a null handler subscribes
            // nothing, which ends the chain at swim.
            _completeEvent = complete;
            Cat.state.ClearTracks();
            Cat.state.SetAnimation(0, animationName, loop);
            Cat.state.Complete += complete;
        }

        private void Prepare(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            Cat.state.Complete -= Prepare;
            SetAnimation("jump_preparation", false, Jump);
        }

        private void Jump(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            Cat.state.Complete -= Jump;
            SetAnimation("jump_jump", false, Swim);
            Jump();
            StartCoroutine(MoveDown());
        }

        private void Swim(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            Cat.state.Complete -= Swim;
            SetAnimation("swim", false, null);
            if (Complete != null)
            {
                Complete();
            }
        }

        /// <summary>
        /// MoveDownRaft is called without a null check, so it must be assigned before
        /// StartAnimation.
        /// </summary>
        private IEnumerator MoveDown()
        {
            yield return new WaitForSeconds(0.5f);
            MoveDownRaft();
        }
        #endregion

        /// <summary>
        /// Two 840 ms tweens run together from the current local position to (0, 0); x moves
        /// linearly while y uses BackEase in EaseIn, which first moves away from 0 before falling
        /// to it, giving the jump its arc. Each Tick writes only its own coordinate and keeps the
        /// other tween's value.
        /// </summary>
        private void Jump()
        {
            Utilities.DestroyAnimations(_storyboard);
            _storyboard = gameObject.AddComponent<Storyboard>();
            var localPosition = transform.localPosition;
            (Assets.FenvilorLib.Unity3D.Application.EntryPointBase.Current as Application).AppMediaPlayer.PlaySound("Acts/LowerCase/Raft_3");

            var moveXAnimation = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(840),
                From = localPosition.x,
                To = 0,
                EasingFunction = new Linear
                {
                    EasingMode = Assets.FenvilorLib.Unity3D.Animations.EasingFunction.EasingMode.EaseIn
                }
            };
            moveXAnimation.Tick += (value) =>
            {
                transform.localPosition = new Vector3((float)value, transform.localPosition.y);
            };

            var moveYAnimation = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(840),
                From = localPosition.y,
                To = 0,
                EasingFunction = new BackEase
                {
                    EasingMode = Assets.FenvilorLib.Unity3D.Animations.EasingFunction.EasingMode.EaseIn
                }
            };
            moveYAnimation.Tick += (value) =>
            {
                transform.localPosition = new Vector3(transform.localPosition.x, (float)value);
            };
            _storyboard.Children.Add(moveXAnimation);
            _storyboard.Children.Add(moveYAnimation);
            _storyboard.Begin();
        }

    }

}
