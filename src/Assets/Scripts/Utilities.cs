/*
 * Cleanup helpers that take any number of storyboards or UITextures and skip null entries.
 * DestroyAnimations stops each storyboard and then destroys the component. DestroyTextures unloads
 * each shown texture through the resources loader and then clears mainTexture.
 */
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;

namespace letters.Scripts
{
    public static class Utilities
    {
        /// <summary>
        /// Stops and destroys each storyboard that is there.
        /// </summary>
        public static void DestroyAnimations(params Storyboard[] storyboards)
        {
            foreach (var storyboard in storyboards)
            {
                // Unity's == null is also true for destroyed objects, so those are skipped too.
                if (storyboard == null)
                {
                    continue;
                }

                // Destroy takes effect only later in the frame; stopping first makes any remaining
                // Update return early.
                storyboard.Stop();
                UnityEngine.Object.Destroy(storyboard);
            }
        }

        /// <summary>
        /// Unloads the texture each UITexture shows and clears it.
        /// </summary>
        public static void DestroyTextures(params UITexture[] textures)
        {
            foreach (var texture in textures)
            {
                if (texture == null || texture.mainTexture == null)
                {
                    continue;
                }

                EntryPointBase.ResourcesLoader.Unload(texture.mainTexture);
                texture.mainTexture = null;
            }
        }
    }
}
