/*
 * Sets up the sea intro screen shown before the recognizing game. Init starts the sea sound, moves
 * the boat to x 1600 at its current height and loads the sea background. Destroy releases that
 * texture and clears the reference once play begins.
 */
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;
using Random = UnityEngine.Random;

namespace letters.Scripts.Pages.Recognizing
{
    public class RecognizingPreloader: MonoBehaviour
    {
        public UITexture  Background;
        public Transform  Boat;

        public void Init()
        {
            ((Application)EntryPointBase.Current).AppMediaPlayer.PlaySeaSound();
            Boat.localPosition  = new Vector3(1600, Boat.gameObject.transform.localPosition.y);

            // Depth 15 replaces the -10 default, while width and height keep the 2048 × 1536
            // defaults.
            InitTexture(Background, "Images/BG/sea", 15);
        }

        public void Destroy()
        {
            // The texture is released first, then the reference is dropped so the widget no longer
            // points at it.
            Utilities.DestroyTextures(Background);
            Background.mainTexture = null;
        }

        private void InitTexture(UITexture texture, string texturePath, int depth = -10, int width = 2048, int height = 1536)
        {
            texture.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>(texturePath);
            texture.depth       = depth;
            texture.width       = width;
            texture.height      = height;
        }
    }
}
