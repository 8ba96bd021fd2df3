/*
 * Resolves loader paths against asset bundles supplied through SetAssetBundles. Each path is
 * prefixed with "Assets/Resources/", lowercased and matched as a prefix of the bundles' asset
 * names. Bundles are searched in list order and names in each bundle's listing order, and the
 * first hit is returned. If nothing matches, ArgumentException is thrown. UnloadAllAssetBundles
 * releases the bundles and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader
{
    public class ResourcesLoaderFromAssetBundle : ResourcesLoaderBase
    {
        string _appName;
        List<AssetBundle> _assetBundles = new List<AssetBundle>();

        public ResourcesLoaderFromAssetBundle() : base(){ }

        public void SetAssetBundles(List<AssetBundle> assetBundles)
        {
            // The list is stored by reference, so UnloadAllAssetBundles later clears the caller's
            // list as well.
            _assetBundles = assetBundles;
        }

        public void SetAppName(string appName)
        {
            _appName = appName;
        }

        public override T Load<T>(string path)
        {
            // For "Image/Hero" the search key is "assets/resources/image/hero", which matches a
            // name such as "assets/resources/image/hero.png".
            return FindAssetByFullPath<T>(ResourcesLoaderSettingsBase.PathToResources + path);
        }

        /// <summary>
        /// Bundle assets are released only through UnloadAllAssetBundles.
        /// </summary>
        public override void Unload(UnityEngine.Object asset)
        {
        }

        public override List<Sprite> ExtractSprites(string path, Texture2D texture)
        {
            var resourcesPath =
                Path.GetDirectoryName(path) +
                "/" +
                Path.GetFileNameWithoutExtension(path);
            return FindAssetsByFullPath<Sprite>(ResourcesLoaderSettingsBase.PathToResources + resourcesPath);
        }

        protected List<T> FindAssetsByFullPath<T> (string assetName) where T:UnityEngine.Object
        {
            var assetNameLower = assetName.ToLower();

            foreach (var bundle in _assetBundles)
            {

                var allAssetsNames = bundle.GetAllAssetNames();
                // A name yields a result only when it has at least one sub-asset of type T.
                var result = allAssetsNames.Where(n => n.StartsWith(assetNameLower)).Select(n => bundle.LoadAssetWithSubAssets<T>(n).ToList()).FirstOrDefault(a => a != null && a.Count > 0);
                if (result != null && result.Count > 0)
                {
                    return result;
                }
            }
            throw new System.ArgumentException("Incorrect asset name:" + assetNameLower);
        }

        public T FindAssetByFullPath<T>(string assetName) where T : UnityEngine.Object
        {
            var assetNameLower = assetName.ToLower();

            foreach (var bundle in _assetBundles)
            {

                var allAssetsNames = bundle.GetAllAssetNames();
                var result = allAssetsNames.Where( n => n.StartsWith(assetNameLower)).Select(n => bundle.LoadAsset<T>(n)).FirstOrDefault(a => a != null);
                if (result != null)
                {
                    return result;
                }
            }
            throw new System.ArgumentException("Incorrect asset name:" + assetNameLower);
        }

        public void UnloadAllAssetBundles()
        {
            foreach (var assetBundle in _assetBundles)
            {
                // Passing false unloads the bundle data but leaves already loaded objects alive.
                assetBundle.Unload(false);
            }
            _assetBundles.Clear();
        }
    }
}
