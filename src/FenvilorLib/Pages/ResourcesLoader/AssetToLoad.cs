using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader
{
    // An image under Resources and the objects it is put on when loaded.
    [Serializable]
    public class AssetToLoad
    {
        // relative to Resources, as the image's file is named there (the extension may be left off)
        public string Path;

        public List<ObjectToLoad> ObjectsToLoading = new List<ObjectToLoad>();

        // the texture loaded from Path while it is loaded, else null
        [NonSerialized]
        public Texture LoadedTexture;

        // Path with its file extension, if any, cut off: what the resources loader loads
        public string PathWithoutExtension
        {
            get { return Path.Substring(0, Path.Length - System.IO.Path.GetExtension(Path).Length); }
        }
    }

    // One object that shows an AssetToLoad: a component that shows it as a texture, or as the sprite SpriteName cut
    // from it; for a material asset, the material that takes it as its main texture.
    [Serializable]
    public class ObjectToLoad
    {
        public Component Component;
        public string SpriteName;
        public Material Material;
    }
}
