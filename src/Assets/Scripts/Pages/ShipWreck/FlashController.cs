/*
 * Lets the player drag a flashlight texture around the page and reports whether a coin lies inside
 * its lit area. OnEnable subscribes to the pointer reporter and parks the texture at (-1400,
 * -600), and Init supplies the scale factor used to convert pointer positions plus an optional
 * hint callback. A pointer that lands on the texture takes focus; from then on only that pointer's
 * id moves it, keeping the grab offset and clamping to the screen, until the pointer lifts.
 * StartMoveFlash glides the texture to the centre, and grabbing it while a hint callback is set
 * cancels that glide.
 */
using System.Linq;
using Assets.FenvilorLib.Unity3D.Animations;
using EasingFunction = Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using UnityEngine;

namespace letters.Scripts.Pages.ShipWreck
{
    public class FlashController : MonoBehaviour
    {
        public PointerManipulationReporter PointerManipulationReporter;
        public GameObject FlashLight;
        public UITexture View;
        /// <summary>
        /// True while a pointer is dragging the flashlight; decides which branch of
        /// OnPointerManipulation runs.
        /// </summary>
        public bool IsFlashOnFocus;
        /// <summary>
        /// When false, touches on the flashlight cannot grab it; reset to true on every enable.
        /// </summary>
        public bool ManipulateEnable;

        /// <summary>
        /// Id of the pointer that owns the drag.
        /// </summary>
        private int _indexOfActiveTouch;
        private float _scaleCoeff;
        /// <summary>
        /// Offset from the grabbing pointer to the flashlight centre, kept so the texture doesn't
        /// jump under the finger.
        /// </summary>
        private Vector2 _dragAndDropDelta;

        private Storyboard _flashAnimation;
        
        private System.Action _hintAction;

        private void OnEnable()
        {
            ManipulateEnable = true;
            PointerManipulationReporter.Manipulated += OnPointerManipulation;
            View.transform.localPosition = new Vector3(-1400f, -600f, 0f);
        }

        private void OnDisable()
        {
            // Unsubscribing mirrors OnEnable so a re-enable doesn't register the handler twice.
            PointerManipulationReporter.Manipulated -= OnPointerManipulation;
            Utilities.DestroyAnimations(_flashAnimation);
        }

        public void Init(float scaleCoef, System.Action hintAction)
        {
            _scaleCoeff = scaleCoef;
            _hintAction = hintAction;
        }

        private void OnPointerManipulation(object sender, System.Collections.Generic.List<Pointer> pointers)
        {
            // Only pressed or moving pointers can start a grab.
            var contacts = pointers.Where(p => p.Action == PointerActionEnum.Down || p.Action == PointerActionEnum.Move);

            if (!IsFlashOnFocus)
            {
                foreach (var contact in contacts)
                {
                    var pos = GetScaledCentredPosition(contact);
                    _indexOfActiveTouch = contact.Id;

                    if (IsNearly(pos))
                    {
                        if (ManipulateEnable)
                        {
                            // Each successful grab runs the hint callback, if one was given, and
                            // then stops any StartMoveFlash glide in progress.
                            if (_hintAction != null)
                            {
                                _hintAction();
                            
                                if (_flashAnimation != null)
                                {
                                    Utilities.DestroyAnimations(_flashAnimation);
                                }
                            }
                        
                            IsFlashOnFocus = true;
                            _indexOfActiveTouch = contact.Id;
                            // Example: flashlight at (-1400, -600) grabbed at (-1380, -590) stores
                            // (-20, -10), which is added back in every later move.
                            _dragAndDropDelta = View.transform.localPosition - (Vector3)pos;
                        }
                    }
                }
            }
            else
            {
                // While focused, other pointers are ignored; if the owning pointer is absent from
                // this report, nothing moves.
                var contact = pointers.FirstOrDefault(p => p.Id == _indexOfActiveTouch);
                
                if (contact == null)
                    return;
                
                // Lifting the owning pointer releases focus, so the next report goes back to
                // searching for a grab.
                if (contact.Action == PointerActionEnum.Up)
                {
                    IsFlashOnFocus = false;
                    
                    return;
                }
                
                MoveTo(GetScaledCentredPosition(contact) + _dragAndDropDelta, _scaleCoeff);
            }
        }
        
        /// <summary>
        /// Same box test as Coin.IsNearly, applied to the flashlight texture.
        /// </summary>
        private bool IsNearly(Vector2 position)
        {
            Vector3 pos = View.transform.localPosition;

            float height = View.height * 0.5f;
            float width = View.width * 0.5f;
            float leftEdge = pos.x - width;
            float bottomEdge = pos.y - height;
            float rightEdge = pos.x + width;
            float upEdge = pos.y + height;

            return leftEdge < position.x && bottomEdge < position.y && position.x <= rightEdge && position.y <= upEdge;
        }
        
        private void MoveTo(Vector2 newPosition, float scaleCoeff)
        {
            // Clamps like Coin.MoveTo so the whole texture stays within the scaled screen.
            Vector2 screenSize = Stretch.ScreenSize / scaleCoeff;

            Vector2 position = newPosition;

            float halfXMax = (screenSize.x - View.width) * 0.5f;
            float halfYMax = (screenSize.y - View.height) * 0.5f;

            if (position.x < -halfXMax)
            {
                position.x = -halfXMax;
            }
            if (position.y < -halfYMax)
            {
                position.y = -halfYMax;
            }

            if (position.x > halfXMax)
            {
                position.x = halfXMax;
            }
            if (position.y > halfYMax)
            {
                position.y = halfYMax;
            }

            View.transform.localPosition = position;
        }

        
        private Vector2 GetScaledCentredPosition(Pointer pointer)
        {
            // Converts a pointer's screen position to coordinates centred on the screen and
            // divided by the scale; on a 1920 by 1080 screen at scale 0.5, (1460, 540) becomes
            // (1000, 0).
            return ((Vector2)pointer.Position - Stretch.ScreenSize * 0.5f) / _scaleCoeff;
        }
        
        public void StartMoveFlash(System.Action callback)
        {
            // Moves the texture's world position, not its local one, to the world origin over 2000
            // ms, then runs callback if it isn't null.
            _flashAnimation = gameObject.AddComponent<Storyboard>();
            var centerAnimation = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = System.TimeSpan.FromMilliseconds(2000),
                From = View.transform.position,
                To = new Vector3(0, 0, 0),
                EasingFunction = new EasingFunction.Linear
                {
                    EasingMode = EasingFunction.EasingMode.EaseOut
                }
            };

            _flashAnimation.Children.Add(centerAnimation);

            _flashAnimation.Completed += (sender, args) =>
            {
                if (callback != null)
                    callback();
            };
            
            centerAnimation.Tick += value =>
            {
                View.transform.position = (Vector3)value;
            };
            
            _flashAnimation.Begin();
        }
        
        public bool CheckLightArea(Transform coin)
        {
            // A coin counts as lit when both its x and y differ from the flashlight's by less than
            // 330, a square 660 wide; local positions are compared directly, so both are taken to
            // share a parent space.
            return Mathf.Abs(coin.localPosition.x - FlashLight.transform.localPosition.x) < 330 &&
                   Mathf.Abs(coin.localPosition.y - FlashLight.transform.localPosition.y) < 330 ;
        }
    }
}
