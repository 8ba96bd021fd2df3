/*
 * Runs the ambient sea-life motion for the shipwreck page: on enable it starts a crab sliding back
 * and forth, a seahorse bobbing, a turtle crossing, each jellyfish rising on its own looping
 * timer, and five fish released after random delays. Crab, seahorse and jellyfish motion are
 * Storyboard components added to this GameObject, whose DoubleAnimation Tick handlers each write
 * one coordinate of a Transform's localPosition. Turtle and fish crossings are handed to Fish
 * components, which raise AnimationCompleted so this class can start them again. OnDisable tears
 * down the jellyfish and seahorse storyboards and stops pending fish coroutines, and OnEnable
 * rebuilds the animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using EasingFunction = Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using UnityEngine;
using Random = UnityEngine.Random;

namespace letters.Scripts.Pages.ShipWreck
{
    public class AnimalsAnimation : MonoBehaviour
    {
        public Transform Crab;
        public Transform Seahorse;
        public Transform Turtle;
        public List<Transform> Jellyfishes;
        public List<Fish> Fishes;

        private Storyboard _crabAnimation;
        private Storyboard _seahorseAnimation;
        private Fish _turtleAnimation;
        /// <summary>
        /// Half-width of the fish and turtle swim band: crossings run from x = -1200 to x = 1200,
        /// and fish y is drawn from 0 up to below 300.
        /// </summary>
        private Vector3 _fishPosition = new Vector3(1200f, 300f, 0f);
        private readonly List<Storyboard> _jellyfishAnimations = new List<Storyboard>();
        /// <summary>
        /// Set after the first OnEnable so the AnimationCompleted handlers on the five fish are
        /// attached once, not again on every re-enable.
        /// </summary>
        private bool _fishesSubscribed;
        
        /// <summary>
        /// Fish size multipliers applied to a base scale of 100 in CreateFish.
        /// </summary>
        private readonly float[] _scales = { 0.3f, 0.6f, 1f };

        private void OnEnable()
        {
            CrabAnimationX(400f, 600f, 3000f);
            SeahorseAnimationY(-100f, 200f, 4000f);
            TurtlesAnimation();

            // Jellyfish storyboards left from an earlier enable are removed before the list is
            // rebuilt.
            foreach (Storyboard a in _jellyfishAnimations)
            {
                Destroy(a);
            }
            _jellyfishAnimations.Clear();

            for (int i = 0; i < Jellyfishes.Count; i++)
            {
                // Reserves the slot so JellyfishAnimationY can read and overwrite
                // _jellyfishAnimations[i].
                _jellyfishAnimations.Add(null);

                // Each jellyfish gets its own duration, picked once here between 8000 and 19999
                // ms; every restart reuses the same value.
                JellyfishAnimationY(-900f, 900f, Random.Range(8000, 20000), i);
            }

            // Exactly five fish are started, so Fishes must hold at least five entries.
            for (int i = 0; i < 5; i++)
            {
                StartCoroutine(CreateFish(i));
                // Copies the loop variable so each handler restarts its own fish.
                int index = i;
                // When a fish finishes its crossing it is reactivated and scheduled again after a
                // fresh random delay, so each fish loops for as long as this component runs
                // coroutines.
                if (!_fishesSubscribed)
                    Fishes[i].AnimationCompleted += (sender, args) =>
                    {
                        Fishes[index].gameObject.SetActive(true);
                        StartCoroutine(CreateFish(index));
                    };
            }
            _fishesSubscribed = true;
        }

        private IEnumerator CreateFish(int index)
        {
            // Integer Random.Range excludes the upper bound, so the wait is 1 to 19 whole seconds.
            yield return new WaitForSeconds(Random.Range(1, 20));
            
            Fishes[index].gameObject.SetActive(true);
            // With integer bounds 0 and 2 this yields 0 or 1, picking a multiplier from _scales.
            var scaleIndex = Random.Range(0, 2);
            var start = new Vector3(-_fishPosition.x, Random.Range(0, (int)_fishPosition.y), 0);
            var end = new Vector3(_fishPosition.x, Random.Range(0, (int)_fishPosition.y), 0);
            // Even-indexed fish swim left to right, odd-indexed fish the other way.
            bool swimsRight = index % 2 == 0;

            // Odd fish get a negative x scale, mirroring the sprite horizontally; for example
            // scaleIndex 1 gives (60, 60) for an even fish and (-60, 60) for an odd one.
            Fishes[index].transform.localScale = new Vector2((swimsRight ? 100 : -100) * _scales[scaleIndex], 100 * _scales[scaleIndex]);
            
            // Right swimmers go from start to end with 0.6 as the last argument; left swimmers
            // reverse the points and pass 0.3.
            if(swimsRight)
                Fishes[index].Init(start, end, 1, 0.6f);
            else
                Fishes[index].Init(end, start, 1, 0.3f);

        }

        private void OnDisable()
        {
            // Jellyfish and seahorse storyboards are destroyed here; the crab storyboard stays
            // until CrabAnimationX replaces it on the next enable.
            foreach (Storyboard a in _jellyfishAnimations)
            {
                Utilities.DestroyAnimations(a);
            }
            _jellyfishAnimations.Clear();
            
            Utilities.DestroyAnimations(_seahorseAnimation);
            // Cancels fish still waiting in CreateFish so none appears while the page is disabled.
            StopAllCoroutines();
        }

        /// <summary>
        /// Bobs the seahorse vertically between positionStart and positionEnd, repeating forever
        /// with auto-reverse and quadratic ease-in-out; time is the duration in milliseconds.
        /// </summary>
        private void SeahorseAnimationY(float positionStart, float positionEnd, float time)
        {
            // Removes a previous seahorse storyboard so repeated enables don't stack two
            // animations on one Transform.
            Utilities.DestroyAnimations(_seahorseAnimation);

            _seahorseAnimation = gameObject.AddComponent<Storyboard>();
            var doubleAnimation = new DoubleAnimation
            {
                RepeatForever = true,
                AutoReverse = true,
                Duration = TimeSpan.FromMilliseconds(time),
                From = positionStart,
                To = positionEnd,
                EasingFunction = new EasingFunction.QuadraticEase()
                {
                    EasingMode = EasingFunction.EasingMode.EaseInOut
                }
            };

            // Only y is driven; x is read back on each tick, so the seahorse keeps its current
            // horizontal position.
            doubleAnimation.Tick += value => { Seahorse.localPosition = new Vector3(Seahorse.localPosition.x, (float)value, 0f); };
            
            _seahorseAnimation.Children.Add(doubleAnimation);
            _seahorseAnimation.Begin();
        }
        
        /// <summary>
        /// Moves one jellyfish from positionStart to positionEnd once; instead of RepeatForever,
        /// its Completed handler calls this method again with the same arguments, which builds a
        /// fresh storyboard that starts over from positionStart.
        /// </summary>
        private void JellyfishAnimationY(float positionStart, float positionEnd, float time, int index)
        {
            // When called from the restart handler, this clears the storyboard that just
            // completed.
            Utilities.DestroyAnimations(_jellyfishAnimations[index]);

            _jellyfishAnimations[index] = gameObject.AddComponent<Storyboard>();
            var doubleAnimation = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(time),
                From = positionStart,
                To = positionEnd,
                EasingFunction = new EasingFunction.QuadraticEase()
                {
                    EasingMode = EasingFunction.EasingMode.EaseInOut
                }
            };

            // index is captured, so each tick writes only that jellyfish's y.
            doubleAnimation.Tick += value => { Jellyfishes[index].localPosition = new Vector3(Jellyfishes[index].localPosition.x, (float)value, 0f); };
            
            _jellyfishAnimations[index].Children.Add(doubleAnimation);
            _jellyfishAnimations[index].Completed += (sender, args) => { JellyfishAnimationY(positionStart, positionEnd, time, index); };
            _jellyfishAnimations[index].Begin();
        }

        /// <summary>
        /// Slides the crab along x between positionStart and positionEnd, forever with
        /// auto-reverse, using a Linear easing object.
        /// </summary>
        private void CrabAnimationX(float positionStart, float positionEnd, float time)
        {
            Utilities.DestroyAnimations(_crabAnimation);

            _crabAnimation = gameObject.AddComponent<Storyboard>();
            var doubleAnimation = new DoubleAnimation
            {
                RepeatForever = true,
                AutoReverse = true,
                Duration = TimeSpan.FromMilliseconds(time),
                From = positionStart,
                To = positionEnd,
                EasingFunction = new EasingFunction.Linear()
                {
                    EasingMode = EasingFunction.EasingMode.EaseInOut
                }
            };

            // Keeps the crab's current y and sets z to 0.
            doubleAnimation.Tick += value => { Crab.localPosition = new Vector3((float)value, Crab.transform.localPosition.y, 0f); };
            
            _crabAnimation.Children.Add(doubleAnimation);
            _crabAnimation.Begin();
        }

        /// <summary>
        /// Sends the turtle across the band between y 100 and y 150 with a duration argument of
        /// 15000, restarting itself on completion; the Fish component is added lazily and its
        /// handler attached only once.
        /// </summary>
        private void TurtlesAnimation()
        {
            var scale = Random.Range(0, 1);
            var start = new Vector3(-_fishPosition.x, 100, 0);
            var end = new Vector3(_fishPosition.x, 150, 0);

            if (_turtleAnimation == null)
            {
                _turtleAnimation = Turtle.gameObject.AddComponent<Fish>();
                _turtleAnimation.AnimationCompleted += (sender, args) =>
                {
                    Turtle.gameObject.SetActive(true);
                    TurtlesAnimation();
                };
            }

            // When scale is 1 the turtle travels left to right with an x scale of -100; otherwise
            // it travels right to left at scale 100.
            if (scale == 1)
            {
                _turtleAnimation.Init(start, end, 15000);
                Turtle.localScale = new Vector3(-100, 100, 1);
            }
            else
            {
                _turtleAnimation.Init(end, start, 15000);
                Turtle.localScale = new Vector3(100, 100, 1);
            }
        }
    }
}
