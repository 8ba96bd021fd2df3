/*
 * Loads the texture named by PathTexture into the sibling UITexture each time the object is
 * enabled and hands it back to the resources loader when disabled, so it is held only while
 * enabled.
 */
using UnityEngine;
using Assets.FenvilorLib.Unity3D.Application;

namespace letters.Scripts.Pages.Rewards
{
    public class RewardPartLoader : MonoBehaviour
    {
        public string PathTexture;
        UITexture _texture;

        void Awake()
        {
            _texture = gameObject.GetComponent<UITexture>();
        }

        void OnEnable()
        {
            var texture = EntryPointBase.ResourcesLoader.Load<Texture>(PathTexture);
            _texture.mainTexture = texture;
        }

        void OnDisable()
        {
            if(_texture != null)
            {
                EntryPointBase.ResourcesLoader.Unload(_texture.mainTexture);
            }
        }
    }
}
