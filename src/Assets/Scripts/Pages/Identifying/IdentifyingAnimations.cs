/*
 * Drives the zoom, pan and swim animations of the identifying page, and places the cat and
 * cut-shell artwork. ContainerAnimation either zooms ContainerZoom to double scale while panning
 * by the scaled offset of ContainerLetters, or zooms it back to normal scale at the origin. Each
 * move runs as two parallel 1.5 s storyboards. When a zoom-out finishes, the zoom storyboard's
 * completion chains into LettersSwim, which slides ContainerElement off screen and then runs the
 * stored callback. Init resets the shell counter and zoom before LoadCat is used, and
 * UnloadResources frees the shell texture and every storyboard.
 */
using System;
using Spine.Unity;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace letters.Scripts.Pages.Identifying
{
    public class IdentifyingAnimations : MonoBehaviour
    {
        /// <summary>
        /// Prefix of the shell texture path; LoadCat appends ShellImage (1 or 2) to pick the
        /// resource.
        /// </summary>
        private const string ShellPath = "Images/Identifying/cut_shell_";

        public GameObject ContainerZoom;
        public GameObject ContainerLetters;
        public GameObject ContainerElement;
        public SkeletonAnimation Cat;
        public GameObject ContainerCat;
        public UITexture CutShellPrefab;
        
        /// <summary>
        /// Shared by the zoom and pan storyboards so that scale and position finish together.
        /// </summary>
        private readonly TimeSpan _durationAnimationContainer = TimeSpan.FromMilliseconds(1500);
        private readonly TimeSpan _durationAnimationSwim = TimeSpan.FromMilliseconds(2200);
        /// <summary>
        /// Callback for the end of a swim, read only when the swim completes; OnDisable clears it
        /// so a pending swim calls nothing.
        /// </summary>
        private System.Action _completeAction;
        private Storyboard _containerZoomAnimation;
        private Storyboard _containerShiftAnimation;
        private Storyboard _animationSwim;
        /// <summary>
        /// Counts LoadCat calls on the current shell image; the check in LoadCat lets each image
        /// serve two calls before switching.
        /// </summary>
        private int _indexShell;
        /// <summary>
        /// Created once from CutShellPrefab and reused; later LoadCat calls only change its
        /// texture, size and placement.
        /// </summary>
        private UITexture _cutShell;
        public int ShellImage { get; set; }
        /// <summary>
        /// Set to true when a zoom-in finishes, and to false when a zoom-out finishes and the swim
        /// starts.
        /// </summary>
        public bool AnimationLettersCompleted { get; set; }

        private void OnDisable()
        {
            // Parks the cat far to the side so it stays out of view until LoadCat places it again.
            Cat.transform.localPosition = new Vector2(2000, -15);
            _completeAction = null;
        }

        public void Init()
        {
            _indexShell = 0;
            // With int arguments, Random.Range excludes the upper bound, so this gives 1 or 2.
            ShellImage = UnityEngine.Random.Range(1, 3);
            ResetZoom();
        }

        public void ContainerAnimation(bool zoomAndShift, string question, int wordDirection, System.Action completeAction = null)
        {
            var from = ContainerZoom.transform.localScale;
            var to = Vector3.one * 2;
            var positionFrom = ContainerZoom.transform.localPosition;
            // The pan target is the letters' offset, negated and scaled by the element's x scale
            // and the zoom factor 2; letters at (100, 40) with element scale 1 give (-200, -80).
            var positionTo = -ContainerLetters.transform.localPosition * ContainerElement.transform.localScale.x * 2f;
            if (!zoomAndShift)
            {
                from = ContainerZoom.transform.localScale;
                to = Vector3.one;
                positionFrom = ContainerZoom.transform.localPosition;
                positionTo = -Vector3.zero;
            }
            // Only a real zoom-in (scale growing, e.g. 1 to 2) plays the find sound and calls
            // completeAction, and it does so at once rather than when the animation ends. A
            // repeated zoom-in at scale 2 skips this.
            if (from.x < to.x && !EntryPoint.Current.AppOptions.IsBabyMode)
            {
                EntryPoint.Current.AppMediaPlayer.PlaySound("Acts/Identifying/Finds/find_" + question);
                if (completeAction != null) completeAction();
            }
            // Scale and pan start in the same frame with equal duration and easing, so they stay
            // in step.
            ContainerZoomAnimation(zoomAndShift, from, to, wordDirection);
            ContainerShiftAnimation(positionFrom, positionTo);
        }

        public void LettersSwim(int wordDirection, System.Action completeAction = null)
        {
            _completeAction = completeAction;
            // Tears down any running swim first, so two storyboards never write the position at
            // once.
            Utilities.DestroyAnimations(_animationSwim);
            var positionFrom = ContainerElement.transform.localPosition;
            // Shifts x by one screen width against wordDirection: direction 1 on a 1920-pixel-wide
            // screen moves x from 0 to -1920 over 2.2 s.
            var positionTo = ContainerElement.transform.localPosition - new Vector3(wordDirection * UnityEngine.Screen.width, 0);
            _animationSwim = gameObject.AddComponent<Storyboard>();
            var playScene = new Vector3Animation()
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = _durationAnimationSwim,
                From = positionFrom,
                To = positionTo,
                EasingFunction = new Linear()
            };
            playScene.Tick += (value => { ContainerElement.transform.localPosition = (Vector3) value; });
            _animationSwim.Children.Add(playScene);
            // Reads the field, not the parameter, when the swim ends, so a later OnDisable or
            // LettersSwim call changes what runs.
            _animationSwim.Completed += delegate
            {
                if (_completeAction != null)  _completeAction();
            };
            _animationSwim.Begin();
        }
        
        public void LoadCat(int wordDirection)
        {
            var catPosition = Vector3.zero;
            var shellPosition = Vector3.zero;
            var imageHeight = 0;
            var imageWidth = 0;
            
            // The counter goes 1, 2, then resets and toggles ShellImage, so with ShellImage 1
            // after Init successive calls show images 1, 1, 2, 2, 1 and so on.
            if (_indexShell > 1)
            {
                _indexShell = 0;
                ShellImage = ShellImage == 1 ? 2 : 1; 
            }
            _indexShell ++;
            if (ShellImage == 1)
            {
                // Offsets are mirrored by -wordDirection; direction 1 puts the cat at x -282 and
                // the shell at x 210.
                catPosition = new Vector3(282 * -wordDirection, -15, 0);
                shellPosition = new Vector3(-210 * -wordDirection, -354, 0);
                imageHeight = 690;
                imageWidth = 1378;
            }
            if (ShellImage == 2)
            {
                catPosition = new Vector3(340 * -wordDirection, 0, 0);
                shellPosition = new Vector3(-321 * -wordDirection, -262, 0);
                imageHeight = 750;
                imageWidth = 892;
            }
            
            // A positive wordDirection gives a negative x scale, which mirrors the cat
            // horizontally; 100 is its base scale.
            Cat.transform.localScale = new Vector3(-wordDirection * 100, 100, 1);
            Cat.transform.localPosition = catPosition;
            if(_cutShell == null) 
                _cutShell = Instantiate(CutShellPrefab);
            _cutShell.mainTexture = EntryPoint.ResourcesLoader.Load<Texture>(ShellPath + ShellImage);
            _cutShell.height = imageHeight;
            _cutShell.width = imageWidth;
            // Parented before the position is set, so the offset is taken in the cat container's
            // local space.
            _cutShell.transform.parent = ContainerCat.transform;
            // Mirrors the shell the same way as the cat.
            _cutShell.transform.localScale = new Vector3(-wordDirection, 1, 1);
            _cutShell.transform.localPosition = shellPosition;
        }

        public void UnloadResources()
        {
            Utilities.DestroyTextures(_cutShell);
            Utilities.DestroyAnimations(_containerZoomAnimation, _containerShiftAnimation, _animationSwim);
        }

        private void ResetZoom()
        {
            ContainerZoom.transform.localPosition = Vector3.zero;
            ContainerZoom.transform.localScale = Vector3.one;
        }
        
        private void ContainerZoomAnimation(bool zoomAndShift, Vector3 from, Vector3 to, int wordDirection)
        {
            // Replaces the previous zoom storyboard; the zoom and pan storyboards both live on
            // ContainerZoom.
            Utilities.DestroyAnimations(_containerZoomAnimation);
            _containerZoomAnimation = ContainerZoom.AddComponent<Storyboard>();
            var playSceneZoom = new Vector3Animation()
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = _durationAnimationContainer,
                From = from,
                To = to,
                EasingFunction = new CubicEase()
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            playSceneZoom.Tick += (value => { ContainerZoom.transform.localScale = (Vector3) value; });
            _containerZoomAnimation.Children.Add(playSceneZoom);
            _containerZoomAnimation.Completed += delegate
            {
                // A finished zoom-out chains the swim with _completeAction as the last LettersSwim
                // call stored it (null after OnDisable), not with the callback given to
                // ContainerAnimation.
                if (!zoomAndShift)
                {
                    AnimationLettersCompleted = false;
                    EntryPoint.Current.AppMediaPlayer.PlaySound("Acts/Identifying/diver_swim_out");
                    LettersSwim(wordDirection, _completeAction);
                }
                else
                    AnimationLettersCompleted = true;
            };
            _containerZoomAnimation.Begin();
        }

        /// <summary>
        /// The pan has no completion handler; follow-up work hangs off the zoom storyboard, which
        /// has the same duration.
        /// </summary>
        private void ContainerShiftAnimation(Vector3 from, Vector3 to)
        {
            Utilities.DestroyAnimations(_containerShiftAnimation);
            _containerShiftAnimation = ContainerZoom.AddComponent<Storyboard>();
            var playSceneShiftContainer = new Vector3Animation()
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = _durationAnimationContainer,
                From = from,
                To = to,
                EasingFunction = new CubicEase()
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            playSceneShiftContainer.Tick += (value => { ContainerZoom.transform.localPosition = (Vector3) value; });
            _containerShiftAnimation.Children.Add(playSceneShiftContainer);
            _containerShiftAnimation.Begin();
        }
    }
}
