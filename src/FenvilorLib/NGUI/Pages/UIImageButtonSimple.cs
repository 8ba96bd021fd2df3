using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.Pages
{
    /// <summary>
    /// Shows PressedSprite on Target while pressed and NormalSprite otherwise, and NormalSprite again when enabled; does nothing while disabled.
    /// </summary>
    public class UIImageButtonSimple : MonoBehaviour
    {
        public UISprite Target;
        public string NormalSprite;
        public string PressedSprite;

        /// <summary>
        /// Resets the sprite on every enable, so a pressed look left when the object was disabled
        /// doesn't stay after it comes back.
        /// </summary>
        private void OnEnable()
        {
            Target.spriteName = NormalSprite;
        }

        private void OnPress(bool isPressed)
        {
            if (!enabled)
            {
                return;
            }

            Target.spriteName = isPressed ? PressedSprite : NormalSprite;
        }
    }
}
