/*
 * Plays short feedback animations on a letter label: a hop up and back for a wrong choice, and a
 * brief 20% grow and shrink for a right one. Both methods share one storyboard, so while either is
 * running, further calls to either are ignored.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using UnityEngine;

namespace letters.Scripts.Pages.Identifying
{
    public class Letter : MonoBehaviour
    {
        private Storyboard _animation;

        /// <summary>
        /// Raises the label by a third of its height and, through AutoReverse, brings it back; a
        /// label 60 units high hops 20 units.
        /// </summary>
        public void IncorrectAnimation(UILabel letter)
        {
            // Ignoring calls while the storyboard is enabled stops the start value from being read
            // mid-hop, so the label returns to its resting spot.
            if (_animation == null || !_animation.IsEnabled)
            {
                Utilities.DestroyAnimations(_animation);
                var from = letter.transform.localPosition;
                var to = letter.transform.localPosition + new Vector3(0, letter.height / 3f, 0);
                _animation = gameObject.AddComponent<Storyboard>();
                var playSceneLetter = new Vector3Animation()
                {
                    RepeatForever = false,
                    AutoReverse = true,
                    Duration = TimeSpan.FromMilliseconds(200),
                    From = from,
                    To = to,
                    EasingFunction = new QuinticEase()
                    {
                        EasingMode = EasingMode.EaseInOut
                    }
                };
                playSceneLetter.Tick += (value => { letter.transform.localPosition = (Vector3)value;});
                _animation.Children.Add(playSceneLetter);
                _animation.Begin();
            }
        }

        /// <summary>
        /// Grows the label's x and y scale by a fifth and back with linear easing, e.g. 1 to 1.2 to
        /// 1.
        /// </summary>
        public void CorrectAnimation(UILabel letter)
        {
            if (_animation == null || !_animation.IsEnabled)
            {
                Utilities.DestroyAnimations(_animation);
                var from = letter.transform.localScale;
                var to = new Vector3(letter.transform.localScale.x * 1.2f, letter.transform.localScale.y * 1.2f, 0);
                _animation = gameObject.AddComponent<Storyboard>();
                var playSceneLetter = new Vector3Animation()
                {
                    RepeatForever = false,
                    AutoReverse = true,
                    Duration = TimeSpan.FromMilliseconds(200),
                    From = from,
                    To = to,
                    EasingFunction = new Linear()
                    {
                        EasingMode = EasingMode.EaseIn
                    }
                };
                playSceneLetter.Tick += (value => { letter.transform.localScale = (Vector3)value;});
                _animation.Children.Add(playSceneLetter);
                _animation.Begin();
            }
        }
    }
}
