/*
 * Shows the baby-mode button in its on or off look. It loads a normal and a pressed texture for
 * the chosen state and swaps between them while the button is held.
 */
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages;
using UnityEngine;

namespace letters.Scripts.Pages.StartMenu
{
    public class BabyModeButtonView : MonoBehaviour
    {
        private const string BabyModeButtonPath = "Images/BabyMode/";

        public UIButtonSimpleBase Button;
        public Animation Animation;
        public UITexture Texture;

        private Texture _textureNormal;
        private Texture _texturePressed;

        private string _pathNormal;
        private string _pathPressed;

        private void OnDisable()
        {
            // Restores the button scale so it reappears at normal size.
            Button.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Builds paths such as Images/BabyMode/button_on_1 and button_on_2. OnPress shows null
        /// textures until this has run.
        /// </summary>
        public void SetButtonView(bool enable)
        {
            var status = enable ? "on" : "off";
            _pathNormal = BabyModeButtonPath + "button_" + status + "_1";
            _pathPressed = BabyModeButtonPath + "button_" + status + "_2";
            _textureNormal = EntryPointBase.ResourcesLoader.Load<Texture>(_pathNormal);
            _texturePressed = EntryPointBase.ResourcesLoader.Load<Texture>(_pathPressed);

            Texture.mainTexture = _textureNormal;
        }

        protected virtual void OnPress(bool isPressed)
        {
            Texture.mainTexture = isPressed ? _texturePressed : _textureNormal;
        }
    }
}
