/*
 * Supplies assets by reading image files as raw TextAsset bytes from Resources and decoding them
 * into textures, with sprite slicing and wrap mode taken from accompanying meta text files parsed
 * by YAMLParser. Non-texture types fall back to Resources.Load. ExtractSprites caches each texture
 * with its sprites in a static dictionary keyed by path, which every instance shares, and Load
 * returns from that cache once ExtractSprites has filled it. Unload removes and destroys cached
 * entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader
{
    public class ResourcesLoaderBytes : ResourcesLoaderBase
    {
        /// <summary>
        /// Keyed by the extension-less path; entries are added only by ExtractSprites and removed
        /// only by Unload.
        /// </summary>
        static Dictionary<string, KeyValuePair<Texture, List<Sprite>>> _texturesFromBytes = new Dictionary<string, KeyValuePair<Texture, List<Sprite>>>();

        public ResourcesLoaderBytes() { }

        public override T Load<T>(string path)
        {
            // Any Texture subtype, including Texture and Texture2D, takes the byte-decoding route.
            if (typeof(Texture).IsAssignableFrom(typeof(T)))
            {
                if (_texturesFromBytes.ContainsKey(path))
                {
                    return _texturesFromBytes[path].Key as T;
                }
                // Extensions are tried in this order, so for "Image/Hero" the first existing of
                // "Image/Hero.png", "Image/Hero.jpg" and so on wins.
                var extensions = new List<String> { ".png", ".jpg", ".jpeg", ".bmp", ".tif", ".tga", ".psd" };
                // Find first corresponding file
                var texAsset = extensions.Select(a => Resources.Load<TextAsset>(path + a)).FirstOrDefault(a => a != null);

                if (texAsset == null)
                {
                    throw new ArgumentException("Incorrect asset name:" + path);
                }

                // The 2x2 size is a placeholder, because LoadImage resizes the texture to the
                // decoded image. No mipmaps are created.
                var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                texture.filterMode = FilterMode.Bilinear;

                // Begin choosing wrap mode of texture
                // Therefore check corresponded meta files
                texture.wrapMode = extensions.Select(a => ReadWrapModeFromMeta(path + a + ".meta")).FirstOrDefault(a => true);
                // End

                texture.LoadImage(texAsset.bytes);
                // For "Image/Hero" the name becomes "Hero", the same name ExtractSprites gives a
                // single unsliced sprite.
                texture.name = Path.GetFileNameWithoutExtension(path);
                return texture as T;
            }
            return Resources.Load<T>(path);
        }

        public override void Unload(UnityEngine.Object asset)
        {
            // Matches by texture reference; when nothing matches, FirstOrDefault yields the
            // default pair, which the next line detects.
            var entry = _texturesFromBytes.FirstOrDefault(v => v.Value.Key == asset as Texture);
            if (!entry.Equals(default(KeyValuePair<string, KeyValuePair<Texture, List<Sprite>>>)))
            {
                _texturesFromBytes.Remove(entry.Key);
                UnityEngine.Object.Destroy(entry.Value.Key); // Destroy texture from bytes
            }
            else
            {
                // Assets not in the cache are destroyed directly, including textures returned by
                // Load before any ExtractSprites call.
                UnityEngine.Object.Destroy(asset);
            }
        }

        public override List<Sprite> ExtractSprites(string path, Texture2D texture)
        {
            // A repeated call for the same path returns the first list and ignores the texture
            // passed now.
            if (_texturesFromBytes.ContainsKey(path))
            {
                return _texturesFromBytes[path].Value;
            }
            var extensions = new List<String> { ".png", ".jpg", ".jpeg", ".bmp", ".tif", ".tga", ".psd" };
            // ReadMeta returns null for a missing meta file and ParseSpritesRect returns null for
            // "sprites: []", so both cases move on to the next extension.
            List<SpriteInfo> spriteInfos = extensions.Select(a => ReadMeta(path + a + ".meta")).FirstOrDefault(a => a != null);
            var sprites = new List<Sprite>();
            if (spriteInfos == null)
            {
                // For an unsliced image this makes one sprite covering the whole texture with a
                // centred pivot. Pixels per unit come from path + ".meta", or 100 when that file
                // is absent.
                var size = ReadSpriteSizeFromMeta(path + ".meta");
                var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), size);
                sprite.name = Path.GetFileNameWithoutExtension(path);
                sprites.Add(sprite);
            }
            else
            {
                for (var i = 0; i < spriteInfos.Count; i++)
                {
                    var sprite = Sprite.Create(texture,
                        spriteInfos[i].Rect, new Vector2(0.5f, 0.5f), spriteInfos[i].Size);

                    sprite.name = spriteInfos[i].Name;
                    sprites.Add(sprite);
                }
            }
            _texturesFromBytes.Add(path, new KeyValuePair<Texture, List<Sprite>>(texture,sprites));
            return sprites;
        }

        private static List<SpriteInfo> ReadMeta(string path)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
            {
                // Meta file for simple image doesn't exsit
                // Perhaps textures with sprites
                return null;
            }
            string textData = Encoding.UTF8.GetString(textAsset.bytes);
            return YAMLParser.ParseSpritesRect(textData);
        }

        private static TextureWrapMode ReadWrapModeFromMeta(string path)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);

            if (textAsset == null)
            {
                return TextureWrapMode.Clamp; // default
            }

            string textData = Encoding.UTF8.GetString(textAsset.bytes);
            return YAMLParser.ParseWrapMode(textData);
        }

        private static float ReadSpriteSizeFromMeta(string path)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
                return 100.0f;
            string textData = Encoding.UTF8.GetString(textAsset.bytes);
            return YAMLParser.ParseSpriteSize(textData);
        }
    }
}
