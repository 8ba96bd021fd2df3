/*
 * Moves a fish sprite across the screen with two independent storyboards: a linear X run from
 * start to end and an endless sine bob in Y with random extent and period. The X run restarts
 * itself until the fish gets close to its end, then stops the bob, hides the object and raises
 * AnimationCompleted. Fish given a label and hook collider report a catch through FishCathing on
 * trigger contact. IncorrectFishShift plays a separate two-stage swim-off that ends with the
 * object hidden.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;

using Spine.Unity;

using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace letters.Scripts
{
    public class Fish : MonoBehaviour
    {
        private const float TimeX = 12000;
        public Action<GameObject, string> FishCathing;

        /// <summary>
        /// Extra x offset added on every X tick and scaled by _displacementCoeff; being public, it
        /// can be set from outside to push the fish while it swims.
        /// </summary>
        public float DisplacementX;
        public Storyboard AnimationX;
        public Storyboard AnimationY;

        public UILabel Label;

        public SkeletonAnimation Skeleton;

        private Vector2 _screenSize = new Vector2(2048, 1536);
        /// <summary>
        /// Divides the X duration: 12000 ms with a coefficient of 2 gives a 6-second run.
        /// </summary>
        private int _sizeCoeff;
        /// <summary>
        /// Divides the Y bob duration and scales DisplacementX.
        /// </summary>
        private float _displacementCoeff;
        private string _label;
        private BoxCollider _hookCollider;

        public event EventHandler AnimationCompleted;

        // It is regular flight of fish. X and Y speed will change.
        public void Init(Vector3 positionStart, Vector3 positionEnd, string label, BoxCollider hookCollider)
        {
            _sizeCoeff = 1;
            _displacementCoeff = 1;
            DisplacementX = 0;
            _label = label;
            transform.localPosition = positionStart;
            _hookCollider = hookCollider;
            FishAnimationX(positionStart.x, positionEnd.x, TimeX);
            GeneratorForY(positionStart.y, positionEnd.y);
        }
        
        public void Init(Vector3 positionStart, Vector3 positionEnd, float time)
        {
            _displacementCoeff = 1;
            _sizeCoeff = 1;
            DisplacementX = 0;
            transform.localPosition = positionStart;
            FishAnimationX(positionStart.x, positionEnd.x, time);
            GeneratorForY(positionStart.y, positionEnd.y);
        }
        
        public void Init(Vector3 positionStart, Vector3 positionEnd, int sizeCoeff, float displacementCoeff)
        {
            _displacementCoeff = displacementCoeff;
            _sizeCoeff = sizeCoeff;
            DisplacementX = 0;
            transform.localPosition = positionStart;
            FishAnimationX(positionStart.x, positionEnd.x, TimeX);
            GeneratorForY(positionStart.y, positionEnd.y);
        }

        //We shift fish when starts or has incorrect answer (world sorry).
        public void IncorrectFishShift()
        {
            // z carries the rotation: the fish turns from 90 to 0 degrees while moving from (0,
            // 512) to about (-819, 341) over 1.5 s with a cubic ease-out.
            var loc = new Vector3(0, _screenSize.y / 3, 90);
            var endLoc = new Vector3(-2 * _screenSize.x / 5, _screenSize.x / 6, 0);
            var animationGeneral = gameObject.AddComponent<Storyboard>();
            var animation = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(1500),
                From = loc,
                To = endLoc,
                EasingFunction = new PowerEase { Power = 3f, EasingMode = EasingMode.EaseOut }
            };

            animation.Tick += (value) =>
            {
                var vector = (Vector3)value;
                transform.localPosition = new Vector3(vector.x, vector.y, 0);
                transform.eulerAngles = new Vector3(0, 0, vector.z);
            };

            // The second stage starts only after this one completes.
            animationGeneral.Completed += (sender, args) =>
            {
                IncorrectFishShift2();
            };

            animationGeneral.Children.Add(animation);
            animationGeneral.Begin();
        }

        private void IncorrectFishShift2()
        {
            var uiWidget = gameObject.GetComponent<UIWidget>();
            var loc = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            // The target x lies past the left edge by the widget width, for example -1024 - 200 =
            // -1224 for a 200-wide widget; this expects a UIWidget on the same object.
            var endLoc = new Vector3(-_screenSize.x/2 - uiWidget.width, transform.localPosition.y, 0);
            var animationGeneral = gameObject.AddComponent<Storyboard>();
            var animation = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(1000),
                From = loc,
                To = endLoc,
                EasingFunction = new PowerEase {Power = 1f, EasingMode = EasingMode.EaseIn}
            };

            animation.Tick += (value) =>
            {
                var vector = (Vector3)value;
                transform.localPosition = new Vector3(vector.x, vector.y, 0);
                transform.eulerAngles = new Vector3(0, 0, vector.z);
            };

            animationGeneral.Completed += (sender, args) =>
            {
                // The fish is hidden once off-screen; AnimationCompleted is not raised on this
                // path.
                gameObject.SetActive(false);
            };

            animationGeneral.Children.Add(animation);
            animationGeneral.Begin();
        }
        
        private void OnAnimationCompleted()
        {
            var handler = AnimationCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (_hookCollider != null)
            {
                // Both colliders are disabled before reporting, so one contact yields one catch.
                _hookCollider.enabled = false;
                gameObject.GetComponent<BoxCollider>().enabled = false;
                FishCathing.Invoke(gameObject, _label);
            }
        }

        private void GeneratorForY(float positionStart, float positionEnd)
        {
            // startMove lies in [0, |start|) and endMove in [|end|, 2|end|), each taking the sign
            // of its source: start 300 and end -100 give startMove 0 to 299 and endMove -100 to
            // -199.
            var startMove = Random.Range(0, Mathf.Abs((int) positionStart));
            var endMove = Random.Range(Mathf.Abs((int) positionEnd), Mathf.Abs((int) (positionEnd*2)));

            if (positionStart < 0)
                startMove = -startMove;
            if (positionEnd < 0)
                endMove = -endMove;
            // The endpoint the bob begins at is random, and its one-way duration is 1500 to 2999
            // ms before division by _displacementCoeff.
            var randomPosition = Random.Range(0, 2) == 1;
            var random = Random.Range(1500, 3000);
            if (randomPosition)
                FishAnimationY(startMove, endMove, random);
            else
                FishAnimationY(endMove, startMove, random);
        }

        private void FishAnimationX(float positionStart, float positionEnd, float time)
        {
            float displacementX;
            // prev holds the last animated value, so each tick applies only the step and leaves
            // room for outside offsets on the position.
            var prev = positionStart;
            //destroy old animation, if it does not work
            if (AnimationX != null)
            {
                Destroy(AnimationX);
            }
            AnimationX = gameObject.AddComponent<Storyboard>();
            var animation = new DoubleAnimation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(time / _sizeCoeff),
                From = positionStart,
                To = positionEnd,
                EasingFunction = new Linear { EasingMode = EasingMode.EaseIn }
            };

            animation.Tick += (value) =>
                                  {
                                      displacementX = prev - (float)value;
                                      // Moving by the step instead of setting x means
                                      // DisplacementX adds up tick by tick and can carry the fish
                                      // ahead of or behind the nominal path.
                                      transform.localPosition = new Vector3(transform.localPosition.x - displacementX + DisplacementX * _displacementCoeff, transform.localPosition.y, 0);
                                      prev = (float)value;
                                  };

            AnimationX.Completed += (sender, args) =>
            {
                // The run counts as unfinished while x has not passed 95% of positionEnd in the
                // direction of travel. Example: start -1200, end 1200, time 12000, and x at 600 on
                // completion; a distance of 600 over a span of 2400 gives 3000 ms, and a new run
                // starts from 600.
                if ((positionEnd <= positionStart || transform.localPosition.x < positionEnd * 0.95f)
                    && (positionEnd >= positionStart || transform.localPosition.x > positionEnd * 0.95f))
                {
                    var distance = positionEnd - transform.localPosition.x;
                    var newTime = Mathf.Abs((distance / (positionEnd - positionStart)) * time);
                    FishAnimationX(transform.localPosition.x, positionEnd, newTime);
                }
                else
                {
                    // Otherwise the endless Y bob is stopped, the fish is hidden and
                    // AnimationCompleted is raised.
                    AnimationY.Stop();
                    gameObject.SetActive(false);
                    OnAnimationCompleted();
                }
            };

            AnimationX.Children.Add(animation);
            AnimationX.Begin();
        }

        private void FishAnimationY(float positionStart, float positionEnd, int time)
        {
            //destroy old animation, if it does not work
            if (AnimationY != null)
            {
                Destroy(AnimationY);
            }
            AnimationY = gameObject.AddComponent<Storyboard>();
            var animation = new DoubleAnimation
            {
                RepeatForever = true,
                AutoReverse = true,
                Duration = TimeSpan.FromMilliseconds(time / _displacementCoeff),
                From = positionStart,
                To = positionEnd,
                EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut }
            };

            animation.Tick += (value) =>
            {
                transform.localPosition = new Vector3(transform.localPosition.x, (float)value, 0);
            };

            AnimationY.Children.Add(animation);
            AnimationY.Begin();
        }
    }
}
