/*
 * Loads textures at run time into the scene components and materials listed in the inspector, then
 * releases them again. Awake fills a table of direct getters and setters for SpriteRenderer and
 * Image. OnEnable and OnDisable then call LoadAssets and UnloadAssets when their flags allow.
 * Loading fetches each texture through EntryPointBase.ResourcesLoader and assigns it to a
 * material's mainTexture, or extracts the named sprite for a component. Component types not in the
 * table fall back to ReflectionLoader. Unloading clears those references and hands each texture
 * back to the loader.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using UnityEngine.UI;

namespace Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader
{
    /// <summary>
    /// Direct access to one resource slot of a component type: a getter, a setter and the resource
    /// type, which LoadImages uses to choose between assigning a texture and a sprite.
    /// </summary>
    public class AccessResources
    {
        public Action<UnityEngine.Object, UnityEngine.Object> SetResources;
        public Func<UnityEngine.Object, UnityEngine.Object> GetResources;
        public Type Type;
    }

    /// <summary>
    /// ExecuteInEditMode makes Awake, OnEnable and OnDisable run in the editor too, so assets load
    /// and unload while a scene is being edited.
    /// </summary>
    [ExecuteInEditMode]
    public abstract class ResourcesLoaderSettingsBase : MonoBehaviour
    {

        /// <summary>
        /// Prefix that turns a Resources-relative path into a project path, used by
        /// GetLoadUnloadRules and the asset-bundle loader.
        /// </summary>
        internal const string PathToResources = "Assets/Resources/";

        /// <summary>
        /// Raised around LoadAssets and UnloadAssets even when the lists are empty.
        /// </summary>
        public event Action LoadStarted;
        public event Action LoadFinished;
        public event Action UnloadStarted;
        public event Action UnloadFinished;

        /// <summary>
        /// Only ImagesToLoad and MaterialsToLoad are loaded; the Detected lists only have their
        /// LoadedTexture cleared on reset.
        /// </summary>
        public List<AssetToLoad> DetectedImages = new List<AssetToLoad>();
        public List<AssetToLoad> ImagesToLoad = new List<AssetToLoad>();
        public List<AssetToLoad> DetectedMaterials = new List<AssetToLoad>();
        public List<AssetToLoad> MaterialsToLoad = new List<AssetToLoad>();

        public bool LoadOnEnable = true;
        public bool UnloadOnDisable = true;
        public bool UnloadOnNavigateFromCompleted = false;
        
        /// <summary>
        /// Keyed by the exact component type, so a subclass of Image or SpriteRenderer is not found
        /// and goes through ReflectionLoader.
        /// </summary>
        protected Dictionary<Type, List<AccessResources>> ComponentsWithoutReflection = new Dictionary<Type, List<AccessResources>>();
        protected virtual void OnLoadStarted()
        {
            if (LoadStarted != null) LoadStarted();
        }

        protected virtual void OnLoadFinished()
        {
            if (LoadFinished != null) LoadFinished();
        }

        protected virtual void OnUnloadStarted()
        {
            if (UnloadStarted != null) UnloadStarted();
        }

        protected virtual void OnUnloadFinished()
        {
            if (UnloadFinished != null) UnloadFinished();
        }

        /// <summary>
        /// Awake runs before the first OnEnable, so the table is ready when LoadOnEnable triggers
        /// loading.
        /// </summary>
        void Awake()
        {
            InitComponentsWithoutReflection();
        }

        void Reset()
        {
        }

        public virtual void InitComponentsWithoutReflection()
        {
            // Clearing first lets the method run again without Add throwing on duplicate keys.
            ComponentsWithoutReflection.Clear();

            ComponentsWithoutReflection.Add(typeof(SpriteRenderer), new List<AccessResources>
            {
                new AccessResources
                {                
                    GetResources = c => ((SpriteRenderer) c).sprite,
                    SetResources = (c, value) => ((SpriteRenderer) c).sprite = value as Sprite,
                    Type = typeof (UnityEngine.Sprite)},
            });
            ComponentsWithoutReflection.Add(typeof(Image), new List<AccessResources>
            {
                new AccessResources
                {                
                    GetResources = c => ((Image) c).sprite,
                    SetResources = (c, value) => ((Image) c).sprite = value as Sprite,
                    Type = typeof (UnityEngine.Sprite)},
            });
        }

        void OnEnable()
        {
            if (LoadOnEnable)
            {
                LoadAssets();
            }
        }

        void OnDisable()
        {
            if (UnloadOnDisable)
            {
                UnloadAssets();
            }
        }

        void ResetImages()
        {
            for (var i = 0; i < ImagesToLoad.Count; i++)
            {
                var asset = ImagesToLoad[i];

                if (asset == null)
                {
                    continue;
                }

                // Entries without targets are skipped here exactly as in LoadImages, which never
                // loaded a texture for them.
                if (string.IsNullOrEmpty(asset.Path) || asset.ObjectsToLoading.Count == 0)
                {
                    continue;
                }

                foreach (var item in asset.ObjectsToLoading)
                {

                    var component = item.Component;
                    if (ComponentsWithoutReflection.ContainsKey(component.GetType()))
                    {
                        var accessors = ComponentsWithoutReflection[component.GetType()];
                        foreach (var accessor in accessors)
                        {
                            // Each accessor receives null, which clears the sprite before the
                            // texture is unloaded.
                            accessor.SetResources(component, null);                            
                        }
                    }
                    else
                    {
                        ReflectionLoader.ResetImageWithReflection(item);
                    }
                }
                var texture = asset.LoadedTexture;
                asset.LoadedTexture = null;
                // The texture goes back through the same loader that produced it, so the byte
                // loader can also drop its cached sprites.
                Assets.FenvilorLib.Unity3D.Application.EntryPointBase.ResourcesLoader.Unload(texture);
            }

            // Detected entries only lose their reference; their textures are not passed to Unload.
            foreach (var detectedAsset in DetectedImages)
            {
                detectedAsset.LoadedTexture = null;
            }
        }

        void ResetMaterials()
        {
            for (var i = 0; i < MaterialsToLoad.Count; i++)
            {
                var asset = MaterialsToLoad[i];

                if (asset == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(asset.Path))
                {
                    continue;
                }

                foreach (var item in asset.ObjectsToLoading)
                {
                    // A missing material is logged and skipped, and the remaining targets are
                    // still processed.
                    if (item.Material == null)
                    {
                        Debug.LogError("Missing material! " + asset.Path);
                        continue;
                    }
                    item.Material.mainTexture = null;
                }
                var texture = asset.LoadedTexture;
                asset.LoadedTexture = null;
                Assets.FenvilorLib.Unity3D.Application.EntryPointBase.ResourcesLoader.Unload(texture);
            }

            foreach (var detectedAsset in DetectedMaterials)
            {
                detectedAsset.LoadedTexture = null;
            }
        }

        void LoadImages()
        {
            for (var i = 0; i < ImagesToLoad.Count; i++)
            {
                var asset = ImagesToLoad[i];

                if (asset == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(asset.Path) || asset.ObjectsToLoading.Count == 0)
                {
                    continue;
                }

                // Textures are requested by the path without extension, which is the form every
                // loader expects.
                asset.LoadedTexture = Assets.FenvilorLib.Unity3D.Application.EntryPointBase.ResourcesLoader.Load<Texture>(asset.PathWithoutExtension);

                foreach (var item in asset.ObjectsToLoading)
                {
                    // Local copy captured by the Find lambda below.
                    var objectToAttach = item;
                    var component = objectToAttach.Component;
                    if (ComponentsWithoutReflection.ContainsKey(component.GetType()))
                    {
                        var accessors = ComponentsWithoutReflection[component.GetType()];
                        foreach (var accessor in accessors)
                        {
                            if (typeof(Texture).IsAssignableFrom(accessor.Type))
                            {
                                accessor.SetResources(component, asset.LoadedTexture);
                            }
                            else if (typeof(Sprite).IsAssignableFrom(accessor.Type))
                            {
                                // With the byte loader the sprite list is cached per path, so
                                // later targets of the same asset reuse it. The cast requires the
                                // loaded texture to be a Texture2D.
                                var sprites =
                                    EntryPointBase.ResourcesLoader.ExtractSprites(asset.PathWithoutExtension,
                                        (Texture2D)asset.LoadedTexture);
                                // List.Find returns null when no sprite has the requested name,
                                // and that null is then assigned.
                                var sprite = sprites.Find(x => x.name.Equals(objectToAttach.SpriteName));
                                accessor.SetResources(component, sprite);
                            }
                        }
                    }
                    else
                    {
                        ReflectionLoader.SetImageWithReflection(objectToAttach, asset);
                    }
                }
            }
        }

        void LoadMaterials()
        {
            for (var i = 0; i < MaterialsToLoad.Count; i++)
            {
                var asset = MaterialsToLoad[i];

                if (asset == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(asset.Path))
                {
                    continue;
                }

                asset.LoadedTexture = Assets.FenvilorLib.Unity3D.Application.EntryPointBase.ResourcesLoader.Load<Texture>(asset.PathWithoutExtension);

                foreach (var item in asset.ObjectsToLoading)
                {
                    if (item.Material == null)
                    {
                        Debug.LogError("Missing material! " + asset.Path);
                        continue;
                    }
                    item.Material.mainTexture = asset.LoadedTexture;
                }
            }
        }

        void UnloadImages()
        {
            ResetImages();
        }

        void UnloadMaterials()
        {
            ResetMaterials();
        }

        public string GetLoadUnloadRules()
        {
            var rules = string.Empty;
            foreach (var item in MaterialsToLoad)
            {
                // Each entry adds its file and its meta file, each preceded by a newline, with
                // materials before images. A Path of "Image/Hero.png" gives
                // "Assets/Resources/Image/Hero.png" and "Assets/Resources/Image/Hero.png.meta".
                rules = rules + Environment.NewLine + PathToResources + item.Path;
                rules = rules + Environment.NewLine + PathToResources + item.Path + ".meta";
            }

            foreach (var item in ImagesToLoad)
            {
                rules = rules + Environment.NewLine + PathToResources + item.Path;
                rules = rules + Environment.NewLine + PathToResources + item.Path + ".meta";
            }
            return rules;
        }

        [ContextMenu("Load Assets")]
        public void LoadAssets()
        {
            // Materials load before images, and UnloadAssets keeps the same order.
            OnLoadStarted();
            LoadMaterials();
            LoadImages();
            OnLoadFinished();
        }

        [ContextMenu("Unload Assets")]
        public void UnloadAssets()
        {
            OnUnloadStarted();
            UnloadMaterials();
            UnloadImages();
            OnUnloadFinished();
        }

        [ContextMenu("Remove safely")]
        public void RemoveSafely()
        {
            // Loads first so every target keeps its texture. Unloading is then disabled because
            // DestroyImmediate triggers OnDisable, which would otherwise clear the textures again.
            LoadAssets();
            UnloadOnDisable = false;
            DestroyImmediate(this);
        }
    }
}
