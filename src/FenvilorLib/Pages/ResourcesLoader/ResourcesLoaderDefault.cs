/*
 * Maps the loader operations directly onto Unity's Resources API: loading by path, unloading
 * through Resources.UnloadAsset, and sprites as all Sprite sub-assets at the path.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader
{
    /// <summary>
    /// This class uses the standard Unity Resources API 
    /// </summary>
    public class ResourcesLoaderDefault : ResourcesLoaderBase
    {
        public ResourcesLoaderDefault() { }

        public override T Load<T>(string path)
        {
            return Resources.Load<T>(path);
        }

        public override void Unload(UnityEngine.Object asset)
        {
            Resources.UnloadAsset(asset);
        }

        public override List<Sprite> ExtractSprites(string path, Texture2D texture)
        {
            // Rebuilds the path as directory + "/" + name without extension, so "Image/Hero" stays
            // "Image/Hero"; the texture argument is not used.
            var resourcesPath =
                               Path.GetDirectoryName(path) +
                               "/" +
                               Path.GetFileNameWithoutExtension(path);
            return Resources.LoadAll<Sprite>(resourcesPath).ToList();
        }
    }
}
