/*
 * Animates one bubble sprite rising vertically with a sine ease-in over a random 5 to 8 seconds,
 * and plays its sound at launch. BubbleFactory calls Init and reads AnimationShow to find bubbles
 * that are free for reuse.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using UnityEngine;

using Random = UnityEngine.Random;

namespace letters.Scripts
{
    public class Bubble : MonoBehaviour
    {
        private Storyboard _bubbleAnimation;

        /// <summary>
        /// True from launch until the storyboard completes.
        /// </summary>
        public bool AnimationShow;

        public void Init(Vector3 positionStart)
        {
            // The end point mirrors the start across y = 0: a start at y = -960 ends at y = 960.
            var endPos = new Vector3(positionStart.x, -positionStart.y, 0);
            BubbleAnimation(positionStart, endPos);
        }

        private void BubbleAnimation(Vector3 from, Vector3 to)
        {
            // The previous storyboard is removed so a relaunched bubble is driven by only one
            // animation.
            Utilities.DestroyAnimations(_bubbleAnimation);
            var audio = GetComponent<AudioSource>();
            if (audio != null)
            {
                audio.Play();
            }

            AnimationShow = true;
            _bubbleAnimation = gameObject.AddComponent<Storyboard>();

            transform.localPosition = from;
            var animationY = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(Random.Range(5000, 8000)),
                From = from.y,
                To = to.y,
                EasingFunction = new SineEase {EasingMode = EasingMode.EaseIn}
            };

            animationY.Tick += value =>
            {
                // Each tick adds BubbleFactory.DisplacementX to the current x, so a nonzero value
                // makes the bubble drift sideways steadily; with 0 the x set at launch holds.
                transform.localPosition = new Vector3(transform.localPosition.x, (float) value, 0) +
                                          new Vector3(BubbleFactory.DisplacementX, 0, 0);
            };
            _bubbleAnimation.Completed += (sender, args) => { AnimationShow = false; };

            _bubbleAnimation.Children.Add(animationY);
            _bubbleAnimation.Begin();
        }
    }
}
