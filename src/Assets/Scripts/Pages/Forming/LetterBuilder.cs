/*
 * Keeps one letter image on screen and plays the letter's name, with all state held in static
 * fields shared by every caller. Init must run first: it stores the container, the play button and
 * the host object, hooks the button to the sound, and builds the letter object that LoadLetter
 * later fills with an outline or a full texture. ShowAnimation fades a set of textures out, then
 * shows the button and plays the sound itself. Each playback sets a flag that a two-second timer
 * clears, and clicks are ignored while the flag is set.
 */
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;

namespace letters.Scripts.Pages.Forming {
    public static class LetterBuilder {
        #region Fields

        /// <summary>
        /// Host object that receives the timer and storyboard components added at run time.
        /// </summary>
        private static GameObject _go;
        private static char _letter;
        private static DispatcherTimer _timer;
        private static Storyboard _animation;
        private static GameObject _letterGo;
        private static readonly Vector3 LetterStartPosition = new Vector3(335, 0);
        private static bool _blockPlay;
        private static GameObject _container;
        private static UIButtonSimpleBase _buttonPlayLetter;
        private static string _prefix;
        private static UITexture _letterTexture;

        #endregion

        public static void Init(GameObject container, UIButtonSimpleBase buttonPlayLetter, GameObject go) {
            _go = go;
            _container = container;
            _buttonPlayLetter = buttonPlayLetter;
            _buttonPlayLetter.Click += (sender, args) => PlayLetterName();
            CreateLetter();
        }

        private static void PlayLetterName() {
            if (!_blockPlay) {
                // The path is built from the letter and the prefix, so 'b' plays "BigLetters/b",
                // while 'z' gets EntryPoint.Current.PrefixLanguage appended.
                EntryPoint.Current.AppMediaPlayer.PlaySound("BigLetters/" + _letter + _prefix);
                _blockPlay = true;
                BlockPlayProcessing();
            }
        }

        private static void BlockPlayProcessing() {
            if (_timer == null) {
                // The timer is created on first use and reused after that; later calls only
                // restart it.
                _timer = _go.AddComponent<DispatcherTimer>();
            }

            _timer.IsLooped = false;
            _timer.Interval = TimeSpan.FromMilliseconds(2000d);
            // Clearing the flag when the non-looped two-second interval ends lets PlayLetterName
            // play again.
            _timer.Tick += (sender, args) => {
                _blockPlay = false;
            };
            _timer.Begin();
        }

        private static void CreateLetter() {
            _letterGo = new GameObject { name = "Letter" };
            _letterGo.AddComponent<UITexture>();
            _letterGo.transform.parent = _container.transform;
            _letterGo.transform.localPosition = LetterStartPosition;
            // Starts at (335, 0) inside the container at double scale; LoadLetter later sets the
            // scale to match the chosen image.
            _letterGo.transform.localScale = Vector3.one * 2f;
        }

        public static void LoadLetter(bool full, char letter) {
            // The button stays hidden until ShowAnimation completes; Init must have set
            // _buttonPlayLetter before this runs.
            _buttonPlayLetter.gameObject.SetActive(false);
            _letter = letter;
            _prefix = _letter == 'z' ? EntryPoint.Current.PrefixLanguage : string.Empty;
            if (_letterTexture != null && _letterTexture.mainTexture != null) {
                // Frees the previously loaded texture before loading the next, so one letter image
                // is held at a time.
                EntryPoint.ResourcesLoader.Unload(_letterTexture.mainTexture);
            }
            float scale;
            Texture2D image;
            // Outline images use scale 2 and full images use scale 1, and the widget takes the
            // image's pixel size, so a 200x300 outline covers 400x600 local units.
            if (!full) {
                image = EntryPoint.ResourcesLoader.Load<Texture2D>("Images/Forming/" + letter + "_outline");
                scale = 2f;
            } else {
                image = EntryPoint.ResourcesLoader.Load<Texture2D>("Images/Forming/" + letter);
                scale = 1f;
            }
            if (_letterGo != null) {
                _letterTexture = _letterGo.GetComponent<UITexture>();
                _letterTexture.mainTexture = image;
                _letterTexture.width = image.width;
                _letterTexture.height = image.height;
                _letterTexture.transform.localScale = Vector3.one * scale;
                _letterTexture.depth = 1;
            }
            Resources.UnloadUnusedAssets();
        }

        public static void StopAnimation() {
            if (_animation != null) {
                _animation.Stop();
            }
        }

        public static void ShowAnimation(List<UITexture> partsColors) {
            // The sound path is fixed here, so a later LoadLetter does not change what this
            // animation plays.
            var soundLetter = "BigLetters/" + _letter + _prefix;
            // Each call adds another Storyboard component, and _animation keeps only the latest
            // one, which is the one StopAnimation stops.
            _animation = _go.AddComponent<Storyboard>();
            var fadeOutAnimation = new DoubleAnimation {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(1500d),
                From = 1,
                To = 0,
                EasingFunction = new Assets.FenvilorLib.Unity3D.Animations.EasingFunction.Linear {
                    EasingMode = Assets.FenvilorLib.Unity3D.Animations.EasingFunction.EasingMode.EaseIn
                }
            };
            // Tick passes the current value between 1 and 0, and every part gets white with that
            // alpha, so all parts fade together over 1.5 seconds.
            fadeOutAnimation.Tick += (value) => {
                foreach (var part in partsColors) {
                    part.color = new Color(1f, 1f, 1f, (float)value);
                }
            };
            _animation.Children.Add(fadeOutAnimation);
            _animation.Completed += (sender, args) => {
                _buttonPlayLetter.gameObject.SetActive(true);
                EntryPoint.Current.AppMediaPlayer.PlaySound(soundLetter);
                // Sets the flag directly instead of going through PlayLetterName, so the sound
                // plays whatever the flag was, and clicks are then blocked for two seconds.
                _blockPlay = true;
                BlockPlayProcessing();
            };
            _animation.Begin();
        }

        public static void Clear() {
            if (_letterTexture != null) {
                // Unlike LoadLetter, this also drops the reference, so the widget is left with no
                // texture.
                EntryPoint.ResourcesLoader.Unload(_letterTexture.mainTexture);
                _letterTexture.mainTexture = null;
            }
        }
    }
}
