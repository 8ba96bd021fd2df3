// Stand-in for UnityEngine.AssetBundle (Unity engine): named assets, each a main asset with its sub-assets (a
// texture's sprites); the host makes an empty bundle and adds them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // asset name (lower case, as Unity lists them) -> main asset followed by its sub-assets
        private readonly Dictionary<string, List<Object>> _assets = new Dictionary<string, List<Object>>();
        private readonly List<string> _names = new List<string>();

        public void Add(string assetName, Object mainAsset, params Object[] subAssets)
        {
            var key = assetName.ToLowerInvariant();
            if (!_assets.ContainsKey(key))
            {
                _names.Add(key);
            }
            var list = new List<Object> { mainAsset };
            list.AddRange(subAssets);
            _assets[key] = list;
        }

        public string[] GetAllAssetNames()
        {
            return _names.ToArray();
        }

        // the first of the asset and its sub-assets that is a T, or null
        public T LoadAsset<T>(string name) where T : Object
        {
            return Find(name).OfType<T>().FirstOrDefault(a => a != null);
        }

        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            return Find(name).OfType<T>().Where(a => a != null).ToArray();
        }

        // empties the bundle; with true the assets it held are destroyed too
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (var asset in _assets.Values.SelectMany(a => a))
                {
                    DestroyImmediate(asset);
                }
            }
            _assets.Clear();
            _names.Clear();
            DestroyImmediate(this);
        }

        private List<Object> Find(string name)
        {
            List<Object> found;
            return name != null && _assets.TryGetValue(name.ToLowerInvariant(), out found) ? found : new List<Object>();
        }
    }
}
