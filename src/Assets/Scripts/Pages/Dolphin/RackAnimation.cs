/*
 * Loops three stacked sprites (reflection, water behind, water in front) through three frames in
 * step, advancing every 500 ms while the object is enabled. Enabling restarts at frame 1 and shows
 * it at once; disabling destroys the timer component.
 */
using System;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;

namespace letters.Scripts.Pages.Dolphin
{
    public class RackAnimation : MonoBehaviour
    {
        private const double Duration = 500;
        private const int AmountSprites = 3;

        public UISprite Reflection;
        public UISprite Behind;
        public UISprite Front;

        private int _animationIndex;
        private DispatcherTimer _animationTimer;

        private void OnEnable()
        {
            _animationIndex = 1;
            SetTexture();
            StartAnimation();
        }

        private void OnDisable()
        {
            if (_animationTimer != null)
            {
                Destroy(_animationTimer);
            }
            _animationTimer = null;
        }

        private void StartAnimation()
        {
            // Destroys any earlier timer so that only one advances the frames.
            if (_animationTimer != null)
            {
                Destroy(_animationTimer);
            }
            _animationTimer = gameObject.AddComponent<DispatcherTimer>();
            _animationTimer.IsLooped = true;
            _animationTimer.Interval = TimeSpan.FromMilliseconds(Duration);
            _animationTimer.Tick += (sender, args) =>
            {
                SetTexture();
            };
            _animationTimer.Begin();
        }

        /// <summary>
        /// All three names share one index, so the layers stay in step: 1, 2, 3, 1 and so on.
        /// </summary>
        private void SetTexture()
        {
            Reflection.spriteName = "cut_rack_reflection_" + _animationIndex;
            Behind.spriteName = "cut_rack_water_behind_" + _animationIndex;
            Front.spriteName = "cut_rack_water_front_" + _animationIndex;
            _animationIndex++;
            if (_animationIndex > AmountSprites)
            {
                _animationIndex = 1;
            }
        }
    }
}
