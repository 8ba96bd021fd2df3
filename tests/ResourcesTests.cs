/*
 * Exercises the resource loaders and their settings components. The bytes loader builds textures
 * and sprites from image bytes and YAML meta text, and the asset-bundle loader finds assets by
 * path. Also tested are the YAML parser, a settings component that fills and clears textures,
 * sprites and materials as its object is enabled and disabled, and a settings helper that clones
 * control prefabs. AddPng stores a PNG header carrying only a size, so width and height are what
 * the tests check. CaptureErrors collects what the code writes to Console.Error. Most tests begin
 * with Engine.Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages.NGUI.ResourcesLoader;
using Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader;
using Assets.FenvilorLib.Unity3D.Settings;
using letters.Example;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class ResourcesTests
    {
        /// <summary>
        /// Two 32x16 rects side by side, hero_0 at x 0 and hero_1 at x 32, filling a 64x16 sheet,
        /// with wrapMode 0, which the loader turns into Repeat.
        /// </summary>
        private const string SheetMeta = "TextureImporter:\n  spriteSheet:\n    sprites:\n    - name: hero_0\n      rect:\n        serializedVersion: 2\n        x: 0\n        y: 0\n        width: 32\n        height: 16\n"
            + "    - name: hero_1\n      rect:\n        serializedVersion: 2\n        x: 32\n        y: 0\n        width: 32\n        height: 16\n  textureSettings:\n    wrapMode: 0\n";

        /// <summary>
        /// A component whose only field is a Texture, used to check that the settings also fill and
        /// clear a plain component, not only widgets and renderers.
        /// </summary>
        public class Poster : MonoBehaviour
        {
            public Texture Picture;
        }

        /// <summary>
        /// An empty control type used as the key in the helper's prefab dictionary.
        /// </summary>
        public class Switch : SettingsControlBase<bool>
        {
        }

        /// <summary>
        /// InitComponent does nothing here, so AddControl only clones and places the prefab.
        /// </summary>
        public class SettingsHelper : SettingsHelperBase
        {
            protected override void InitComponent<T>(GameObject control)
            {
            }
        }

        /// <summary>A PNG's signature and header, as an image's bytes kept in a text asset.</summary>
        private static void AddPng(string path, int width, int height)
        {
            // Width and height are written as their high and low bytes, so 256 becomes 1, 0 and
            // 128 becomes 0, 128; only the low 16 bits of each survive. The bytes are stored under
            // path plus .png, while the loader tests call Load with the path without it.
            var bytes = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte) 'I', (byte) 'H', (byte) 'D', (byte) 'R',
                0, 0, (byte) (width >> 8), (byte) width, 0, 0, (byte) (height >> 8), (byte) height, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
            Resources.Add(path + ".png", new TextAsset(bytes));
        }

        private static string CaptureErrors(Action action)
        {
            // Console.Error is restored in finally, so an exception from action still puts the
            // previous writer back before it propagates.
            var errors = new StringWriter();
            var previous = Console.Error;
            Console.SetError(errors);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(previous);
            }
            return errors.ToString();
        }

        [Fact]
        public void ApplicationWithLoadBytesLoadsTheLoadingScreenFromBytesAtStart()
        {
            UITexture logo = null;
            // Inside the configure callback every image already under Images is replaced by a 4x4
            // PNG, so it can load from bytes, and the logo gets a 256x128 one to tell it apart.
            Game.Start(configure: application =>
            {
                application.LoadBytes = true;
                foreach (var path in Resources.LoadAll<Texture2D>("Images").Select(t => t.name))
                {
                    AddPng(path, 4, 4);
                }
                AddPng("Images/Loading/logo", 256, 128);
                var settings = application.SpineLoadingScreenPrefab.gameObject.AddComponent<ResourcesLoaderSettingsNGUI>();
                // Automatic load on enable and unload on disable are both turned off on the
                // prefab's settings.
                settings.LoadOnEnable = false;
                settings.UnloadOnDisable = false;
                logo = StartScene.Add<UITexture>(settings.gameObject, "Logo");
                settings.ImagesToLoad.Add(new AssetToLoad { Path = "Images/Loading/logo", ObjectsToLoading = new List<ObjectToLoad> { new ObjectToLoad { Component = logo } } });
            });

            // With LoadBytes set, the application uses the bytes loader. The UITexture found under
            // the loading screen, inactive ones included, holds the 256x128 logo, while the widget
            // added to the prefab itself gets no texture.
            Assert.IsType<ResourcesLoaderBytes>(EntryPointBase.ResourcesLoader);
            var loaded = EntryPointBase.Loading.GetComponentInChildren<UITexture>(true).mainTexture;
            Assert.Equal(256, loaded.width);
            Assert.Equal(128, loaded.height);
            Assert.Null(logo.mainTexture);
        }

        [Fact]
        public void BytesLoaderReadsTheImageAndItsMetaCachesSpritesAndUnloads()
        {
            Engine.Reset();
            var loader = new ResourcesLoaderBytes();
            AddPng("Images/Sheet", 64, 16);
            Resources.Add("Images/Sheet.png.meta", new TextAsset(SheetMeta));

            // The first Load reads the bytes and the meta. Repeating Load, or ExtractSprites with
            // the same path, returns the same cached objects.
            var texture = loader.Load<Texture2D>("Images/Sheet");
            var sprites = loader.ExtractSprites("Images/Sheet", texture);

            Assert.Equal(64, texture.width);
            Assert.Equal(TextureWrapMode.Repeat, texture.wrapMode);
            Assert.Equal(new[] { "hero_0", "hero_1" }, sprites.Select(s => s.name));
            Assert.Equal(new Rect(32, 0, 32, 16).ToString(), sprites[1].rect.ToString());
            Assert.Same(texture, loader.Load<Texture2D>("Images/Sheet"));
            Assert.Same(sprites, loader.ExtractSprites("Images/Sheet", texture));

            // After a frame the unloaded texture compares equal to null, and the next Load builds
            // a new texture instead of returning the cached one.
            loader.Unload(texture);
            Engine.RunFrame(0.1f);
            Assert.True(texture == null);
            Assert.NotSame(texture, loader.Load<Texture2D>("Images/Sheet"));
        }

        [Fact]
        public void BytesLoaderWithoutSpriteRectsMakesOneSpriteAndRefusesAMissingImage()
        {
            Engine.Reset();
            var loader = new ResourcesLoaderBytes();
            AddPng("Images/Single", 20, 10);
            // This meta sits beside the path without .png and holds only a pixels-to-units value,
            // with no sprite rects and no wrapMode.
            Resources.Add("Images/Single.meta", new TextAsset("TextureImporter:\n  spritePixelsToUnits: 50\n"));

            // Without rects the whole 20-wide texture becomes one sprite named after the last path
            // segment, and with no wrapMode the texture is Clamp. A path with no image throws
            // ArgumentException.
            var texture = loader.Load<Texture2D>("Images/Single");
            var sprite = loader.ExtractSprites("Images/Single", texture).Single();

            Assert.Equal(TextureWrapMode.Clamp, texture.wrapMode);
            Assert.Equal("Single", sprite.name);
            Assert.Equal(20, sprite.rect.width);
            Assert.Throws<ArgumentException>(() => loader.Load<Texture2D>("Images/Missing"));
        }

        [Fact]
        public void YamlParserReadsAnEmptySheetAnUnknownWrapModeAndTheSize()
        {
            // An empty sprites list gives null, not an empty list. wrapMode 2 maps to Clamp, and
            // text without a wrapMode falls back to Repeat.
            Assert.Null(YAMLParser.ParseSpritesRect("TextureImporter:\n  spriteSheet:\n    sprites: []\n"));
            Assert.Equal(TextureWrapMode.Clamp, YAMLParser.ParseWrapMode("    wrapMode: 2\n"));
            Assert.Equal(TextureWrapMode.Repeat, YAMLParser.ParseWrapMode("nothing here"));
            Assert.Equal(100f, YAMLParser.ParseSpriteSize("  spritePixelsToUnits: 100\n"));
        }

        [Fact]
        public void AssetBundleLoaderFindsByTheStartOfTheFullPathAndRefusesAnUnknownName()
        {
            Engine.Reset();
            // The bundle holds the asset under its full project path with extension.
            // FindAssetByFullPath matches that path without the extension, Load accepts a path
            // relative to Resources, and a name with no match throws ArgumentException.
            var bundle = new AssetBundle();
            var texture = new Texture2D(4, 4);
            var sprite = Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f);
            bundle.Add("Assets/Resources/Images/Hero.png", texture, sprite);
            var loader = new ResourcesLoaderFromAssetBundle();
            loader.SetAssetBundles(new List<AssetBundle> { bundle });

            Assert.Same(texture, loader.FindAssetByFullPath<Texture2D>("Assets/Resources/Images/Hero"));
            Assert.Same(texture, loader.Load<Texture2D>("Images/Hero"));
            Assert.Same(sprite, loader.ExtractSprites("Images/Hero", texture).Single());
            Assert.Throws<ArgumentException>(() => loader.FindAssetByFullPath<Texture2D>("Assets/Resources/Images/Villain"));
        }

        [Fact]
        public void SettingsLoadWhenEnabledAndUnloadWhenDisabled()
        {
            Engine.Reset();
            EntryPointBase.ResourcesLoader = new ResourcesLoaderBytes();
            AddPng("Images/Hero", 64, 16);
            Resources.Add("Images/Hero.png.meta", new TextAsset(SheetMeta));
            // The holder starts inactive, so the settings do nothing until SetActive(true) below,
            // after every entry and handler is in place.
            var holder = new GameObject("Holder");
            holder.SetActive(false);
            var settings = holder.AddComponent<ResourcesLoaderSettingsNGUI>();
            var widget = StartScene.Add<UITexture>(holder, "Widget");
            var renderer = StartScene.Add<SpriteRenderer>(holder, "Renderer");
            var poster = StartScene.Add<Poster>(holder, "Poster");
            var material = new Material();
            // One image feeds three targets: the widget takes the texture, the renderer takes the
            // hero_1 sprite from the meta, and the poster takes its Texture field.
            settings.ImagesToLoad.Add(new AssetToLoad { Path = "Images/Hero.png", ObjectsToLoading = new List<ObjectToLoad>
            {
                new ObjectToLoad { Component = widget }, new ObjectToLoad { Component = renderer, SpriteName = "hero_1" }, new ObjectToLoad { Component = poster }
            } });
            // The second material entry has no Material. It is reported as Missing material! with
            // the path, and the other targets still load.
            settings.MaterialsToLoad.Add(new AssetToLoad { Path = "Images/Hero.png", ObjectsToLoading = new List<ObjectToLoad> { new ObjectToLoad { Material = material }, new ObjectToLoad() } });
            var events = new List<string>();
            settings.LoadStarted += () => events.Add("LoadStarted");
            settings.LoadFinished += () => events.Add("LoadFinished");
            settings.UnloadStarted += () => events.Add("UnloadStarted");
            settings.UnloadFinished += () => events.Add("UnloadFinished");

            var errors = CaptureErrors(() => holder.SetActive(true));

            Assert.Equal(64, widget.mainTexture.width);
            Assert.Equal("hero_1", renderer.sprite.name);
            Assert.NotNull(poster.Picture);
            Assert.NotNull(material.mainTexture);
            Assert.Contains("Missing material! Images/Hero", errors);

            // Disabling clears every target, and the four events arrive in order: load started and
            // finished, then unload started and finished.
            CaptureErrors(() => holder.SetActive(false));

            Assert.Null(widget.mainTexture);
            Assert.Null(renderer.sprite);
            Assert.Null(poster.Picture);
            Assert.Null(material.mainTexture);
            Assert.Equal(new[] { "LoadStarted", "LoadFinished", "UnloadStarted", "UnloadFinished" }, events);
            // The rules text names the meta file by its full project path.
            Assert.Contains("Assets/Resources/Images/Hero.png.meta", settings.GetLoadUnloadRules());

            // RemoveSafely destroys the settings component but leaves what it loaded, so the
            // widget still holds the 64-wide texture.
            CaptureErrors(() => holder.SetActive(true));
            settings.RemoveSafely();
            Assert.True(settings == null);
            Assert.Equal(64, widget.mainTexture.width);
        }

        [Fact]
        public void SettingsHelperNumbersItsControlsAndNeedsASettingsList()
        {
            Engine.Reset();
            // The prefabs holder is inactive, so the Switch prefab never runs as a live control.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var helper = new GameObject("Settings").AddComponent<SettingsHelper>();
            helper._prefabsDictionary[typeof(Switch)] = StartScene.Add<Switch>(prefabs, "Switch").gameObject;

            // Without a SettingsList, AddControl returns null and logs Can`t find SettingsList.
            Assert.Null(helper.AddControl<Switch>());
            Assert.Contains("Can`t find SettingsList.", CaptureErrors(() => helper.AddControl<Switch>()));

            // Once a list is set, clones go under it and are named with a running index, so the
            // second becomes 1.Switch(Clone).
            helper.SettingsList = new GameObject("List");
            helper.AddControl<Switch>();
            var second = helper.AddControl<Switch>();
            Assert.Equal("1.Switch(Clone)", second.name);
            Assert.Same(helper.SettingsList.transform, second.transform.parent);

            // InitValue sets the value without raising OnChange; only the later assignment raises
            // it, once, with false.
            var changes = new List<bool>();
            second.OnChange += changes.Add;
            second.InitValue(true);
            second.Value = false;
            Assert.Equal(new[] { false }, changes);
        }
    }
}
