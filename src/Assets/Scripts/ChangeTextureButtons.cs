/*
 * Swaps a UITexture between a normal and a pressed texture as NGUI press events arrive. Both
 * textures are loaded when the object is enabled and released when it is disabled.
 */
using Assets.FenvilorLib.Unity3D.Application;


using UnityEngine;

namespace letters.Scripts
{
    public class ChangeTextureButtons : MonoBehaviour
    {
        public string PathNormal;
        public string PathPressed;
        public UITexture TextureObj;

        private Texture _textureNormal;
        private Texture _texturePressed;

        protected virtual void OnEnable()
        {
            if (TextureObj != null)
            {
                _textureNormal = EntryPointBase.ResourcesLoader.Load<Texture>(PathNormal);
                // With PathPressed empty, no pressed texture is loaded, and OnPress(true) then
                // assigns whatever _texturePressed holds, which is null if it was never loaded.
                if (!string.IsNullOrEmpty(PathPressed))
                {
                    _texturePressed = EntryPointBase.ResourcesLoader.Load<Texture>(PathPressed);
                }

                TextureObj.mainTexture = _textureNormal;
            }
        }

        protected virtual void OnDisable()
        {
            // The texture is detached before unloading, so the widget no longer references it.
            TextureObj.mainTexture = null;
            EntryPointBase.ResourcesLoader.Unload(_textureNormal);
            EntryPointBase.ResourcesLoader.Unload(_texturePressed);
        }

        protected virtual void OnPress(bool isPressed)
        {
            TextureObj.mainTexture = isPressed ? _texturePressed : _textureNormal;
        }
    }
}
