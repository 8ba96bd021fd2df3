/*
 * Moves the raft container: SetStartPosition places it at the start point, MoveDown drops it 70
 * units over 420 ms from wherever it is, and Move carries it from 70 below the start point to 70
 * below the end point over 4.5 s, then calls WaiteNewLevel. Each new motion replaces the previous
 * storyboard, and StopMove destroys the current one.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace letters.Scripts.Pages.LowerCase
{
    public class RaftAnimation : MonoBehaviour
    {
        public GameObject Container;

        public Action WaiteNewLevel;
        private Storyboard _animation;
        private readonly TimeSpan _raftMoveDownDuration = TimeSpan.FromMilliseconds(420);

        private readonly TimeSpan _raftMoveDuration = TimeSpan.FromMilliseconds(4500);

        private readonly Vector2 _startPosition = new Vector2(-352, -235);
        private readonly Vector2 _endPosition = new Vector2(2100, -277);

        public void SetStartPosition()
        {
            Container.transform.localPosition = _startPosition;
        }

        public void StopMove()
        {
            Utilities.DestroyAnimations(_animation);
        }

        public void Move()
        {
            Utilities.DestroyAnimations(_animation);
            _animation = Container.gameObject.AddComponent<Storyboard>();

            // Both ends sit 70 below the base points, matching a raft already lowered by MoveDown:
            // from (-352, -305) to (2100, -347); the cubic ease-in starts slowly and speeds up.
            var anim = new Vector2Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = _raftMoveDuration,
                From = _startPosition + new Vector2(0, -70),
                To = _endPosition + new Vector2(0, -70),
                EasingFunction = new CubicEase
                {
                    EasingMode = EasingMode.EaseIn
                }
            };
            anim.Tick += (value) =>
            {
                Container.transform.localPosition = (Vector2)value;
            };

            _animation.Children.Add(anim);
            // WaiteNewLevel is called without a null check, so it must be assigned before the move
            // completes.
            _animation.Completed += (sender, args) => WaiteNewLevel();
            _animation.Begin();
        }

        public void MoveDown()
        {
            if (_animation != null)
            {
                Destroy(_animation);
            }
            _animation = Container.gameObject.AddComponent<Storyboard>();
            (Assets.FenvilorLib.Unity3D.Application.EntryPointBase.Current as Application).AppMediaPlayer.PlaySound("Acts/LowerCase/final_raft_animation", false);

            // From and To are read from the position at call time, so each call drops the raft 70
            // units from wherever it currently is.
            var anim = new Vector2Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = _raftMoveDownDuration,
                From = Container.transform.localPosition,
                To = Container.transform.localPosition + new Vector3(0, -70, 0),
                EasingFunction = new CubicEase
                {
                    EasingMode = EasingMode.EaseIn
                }
            };
            anim.Tick += value =>
            {
                Container.transform.localPosition = (Vector2)value;

            };

            _animation.Children.Add(anim);
            _animation.Begin();
        }
    }
}
