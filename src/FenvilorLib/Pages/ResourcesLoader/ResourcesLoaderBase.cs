using UnityEngine;
using System.Collections.Generic;

namespace Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader
{
    /// <summary>
    /// Paths passed in are relative to Resources and have no extension;
    /// EntryPointBase.ResourcesLoader holds the loader the settings components use.
    /// </summary>
    public abstract class ResourcesLoaderBase
    {
        /// <summary>
        /// Load asset of specific type if exists
        /// </summary>
        /// <param name="path">Asset path with no extension (e.g. "Image/Hero" instead of "Image/Hero.png")</param>
        public abstract T Load<T>(string path) where T : UnityEngine.Object;

        /// <summary>
        /// Free memory
        /// </summary>
        public abstract void Unload(UnityEngine.Object asset);

        /// <summary>
        /// Loads all sprites from 2d texture
        /// </summary>
        /// <param name="path">Texture path with no extension (e.g. "Image/Hero" instead of "Image/Hero.png")</param>
        public abstract List<Sprite> ExtractSprites(string path, Texture2D texture);
    }
}
