/*
 * Slides a boat in from the right. Init places it at x = 850 at its current height and shows it.
 * It then moves to x = 0 over 4.5 seconds with a quadratic ease-out, after which it is hidden and
 * BoatAnimationCompleted is invoked.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using EasingMode = Assets.FenvilorLib.Unity3D.Animations.EasingFunction.EasingMode;
using UnityEngine;

namespace letters.Scripts.Pages.Recognizing
{
    public class BoatShift : MonoBehaviour
    {
        public Storyboard BoatShiftAnimation;
        public Action BoatAnimationCompleted;

        public void Init(Transform boat, GameObject go)
        {
            if ( BoatShiftAnimation != null )
                BoatShiftAnimation.Stop();

            var startPosition = new Vector3( 850, boat.transform.localPosition.y, 0 );
            var endPosition = new Vector3( 0, boat.transform.localPosition.y, 0 );

            boat.transform.localPosition = startPosition;

            boat.gameObject.SetActive( true );

            BoatAnimation( startPosition, endPosition, boat, go );
        }

        private void BoatAnimation(Vector3 startPosition, Vector3 endPosition, Transform boat, GameObject go)
        {
            // The storyboard is added to go rather than to the boat, so it belongs to whatever
            // object the caller passes.
            BoatShiftAnimation = go.AddComponent<Storyboard>();

            var shift = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds( 4500 ),
                From = startPosition,
                To = endPosition,
                EasingFunction = new QuadraticEase
                {
                    EasingMode = EasingMode.EaseOut
                }
            };
            BoatShiftAnimation.Children.Add( shift );
            shift.Tick += (value) => boat.localPosition = (Vector3) value;

            BoatShiftAnimation.Completed += (sender, args) =>
            {
                boat.gameObject.SetActive(false);
                // Invoked without a null check, so a handler must be assigned before the 4.5
                // seconds elapse.
                BoatAnimationCompleted();
            };
            BoatShiftAnimation.Begin();
        }
    }
}
