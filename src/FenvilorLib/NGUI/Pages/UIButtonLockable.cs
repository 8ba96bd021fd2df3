using Assets.FenvilorLib.Unity3D.Pages;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.Pages
{
    /// <summary>
    /// A button behind a child lock: with UseChildLock on, Click fires only once the press
    /// has been held for UnlockHoldMilliseconds; a click alone does nothing.
    /// </summary>
    public class UIButtonLockable : UIButtonSimpleBase
    {
        public bool UseChildLock;
        public int UnlockHoldMilliseconds = 2000;

        private bool _isPressed;
        private bool _isUnlocked;
        private float _pressTime;

        protected virtual void OnPress(bool isPressed)
        {
            _isPressed = isPressed;
            _isUnlocked = false;
            _pressTime = Time.time;
        }

        protected override void OnClick()
        {
            if (!UseChildLock)
            {
                base.OnClick();
            }
        }

        private void Update()
        {
            if (!UseChildLock || !_isPressed || _isUnlocked)
            {
                return;
            }

            if ((Time.time - _pressTime) * 1000f >= UnlockHoldMilliseconds)
            {
                _isUnlocked = true;
                RaiseClick();
            }
        }
    }
}
