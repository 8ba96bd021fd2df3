using System;
using System.Globalization;
using System.IO;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Popup;
using Assets.FenvilorLib.Unity3D.NGUI.ProgressTools;
using letters.Example;
using letters.Scripts.Pages;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Application = letters.Scripts.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace letters.Tests
{
    /// <summary>
    /// The shared helper of the tests: starts the game as the example does, on PlayerPrefs of the test's own,
    /// builds objects as a scene would, and delivers input as NGUI and Unity's Input deliver it.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// One prefs file per test process, so separate test runs never share settings; within a
        /// process the path stays the same, which lets Start(keepPrefs: true) read back the last
        /// start's file.
        /// </summary>
        public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "letters-tests-prefs-" + Environment.ProcessId + ".txt");

        public static Application Current
        {
            get { return (Application) EntryPointBase.Current; }
        }

        public static PageBase CurrentPage
        {
            get { return NavigationControllerBase.Pages[NavigationControllerBase.CurrentPageIndex]; }
        }

        /// <summary>Starts the game anew; keepPrefs starts it again on the settings of the last start.</summary>
        public static Application Start(bool keepPrefs = false, Action<Application> configure = null)
        {
            // Everything the last test left behind is cleared before the scene is built, so each
            // test starts from the same state whatever ran before it.
            Engine.Reset();
            // A fixed seed makes every random pick in the game come out the same on each run, so
            // tests can assert exact words, letters and sprites.
            UnityEngine.Random.InitState(1);
            // Fixed culture, so number and text formatting does not depend on the machine running
            // the tests.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            // The path is set before DeleteAll so that the deletion clears this process's file and
            // not a default one.
            PlayerPrefs.FilePath = PrefsFile;
            if (!keepPrefs)
            {
                PlayerPrefs.DeleteAll();
            }
            Store.SetPaidForTest(false);
            DeviceNativePlugin.Requests.Clear();
            // Popups open and close at once, so no test has to wait out their animation.
            PopUpBase.AnimateOpenClose = false;
            var application = StartScene.Build(configure);
            StartScene.RunUntilShown();
            return application;
        }

        /// <summary>Starts the game, then opens a page as NavitageTo does from the page before it.</summary>
        public static T Open<T>(T page) where T : PageBase
        {
            // One second is enough for the page's own start to run before the caller looks at it.
            EntryPointBase.NavigationController.NavitageTo(page);
            Engine.Run(1f);
            return page;
        }

        /// <summary>A page object as a scene holds it: inactive under the UI root until navigated to.</summary>
        public static T Page<T>(string name) where T : PageBase
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            // Each page gets its own "UI Root", so pages built in one test never share a parent.
            gameObject.transform.SetParent(new GameObject("UI Root").transform, false);
            return gameObject.AddComponent<T>();
        }

        /// <summary>A child object with a component, as a scene holds it.</summary>
        public static T Object<T>(Component parent, string name) where T : Component
        {
            // With no parent, the object goes under a fresh "UI Root" of its own.
            return StartScene.Add<T>(parent == null ? new GameObject("UI Root") : parent.gameObject, name);
        }

        /// <summary>A plain child object, as a scene holds containers and places.</summary>
        public static GameObject Child(Component parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>A press and release on an object, as NGUI delivers it: OnPress(true), OnPress(false), OnClick.</summary>
        public static void Click(Component target, float holdSeconds = 0.1f)
        {
            // The order is the one NGUI uses: press, hold, release, then click. One frame after
            // the click lets the handlers it starts take their first step.
            target.SendMessage("OnPress", true);
            Engine.Run(holdSeconds);
            target.SendMessage("OnPress", false);
            target.SendMessage("OnClick");
            Engine.RunFrame(1f / 30f);
        }

        /// <summary>A mouse drag from one screen point to another, in steps, through Unity's Input.</summary>
        public static void Drag(Vector2 from, Vector2 to, int steps = 10)
        {
            // The press gets a frame of its own before any movement, so the press is seen at the
            // start point.
            Input.SetMouse(from, true);
            Engine.RunFrame(1f / 30f);
            // Step i moves i/steps of the way, so the last step lands exactly on the target before
            // the release. With 10 steps that is 12 frames, 0.4 s in all.
            for (int i = 1; i <= steps; i++)
            {
                Input.SetMouse(from + (to - from) * ((float) i / steps), true);
                Engine.RunFrame(1f / 30f);
            }
            Input.SetMouse(to, false);
            Engine.RunFrame(1f / 30f);
        }

        /// <summary>An activity page on a letter set, as a scene holds it; its rewards page a bare page.</summary>
        public static T Activity<T>(int lettersSet) where T : LettersGamePageBase
        {
            // The letter set is chosen before the page is built, so the page reads the intended
            // set when it starts.
            Current.AppOptions.CurrentLettersSet = lettersSet;
            AddBubblesAtlas();
            var page = Page<T>(typeof(T).Name);
            // The rewards page is a bare page, so tests can check that it was reached with
            // Assert.Same.
            page.RewardsPage = Page<PageBase>("RewardsPage");
            return page;
        }

        /// <summary>The bubbles' atlas prefab, as BubbleFactory loads it.</summary>
        public static void AddBubblesAtlas()
        {
            var atlas = Object<UIAtlas>(StartScene.Prefabs.transform, "BubblesAtlas");
            // Three sprites, bubbles_1 to bubbles_3, of 64, 128 and 192 pixels square.
            for (int i = 1; i <= 3; i++)
            {
                atlas.spriteList.Add(new UISpriteData { name = "bubbles_" + i, width = 64 * i, height = 64 * i });
            }
            Resources.Add("Images/Bubbles/BubblesAtlas", atlas.gameObject);
        }

        /// <summary>A progress bar whose items hold their sprite on a child, as a scene wires it.</summary>
        public static ProgressBar ProgressBar(Component parent)
        {
            var bar = Object<ProgressBar>(parent, "ProgressBar");
            bar.ItemPrefab = Child(StartScene.Prefabs.transform, "ProgressItem");
            Object<UISprite>(bar.ItemPrefab.transform, "Fill");
            return bar;
        }

        /// <summary>A Spine skeleton whose animations last the given seconds.</summary>
        public static SkeletonAnimation Skeleton(Component parent, string name, params (string Name, float Seconds)[] animations)
        {
            var skeleton = Object<SkeletonAnimation>(parent, name);
            skeleton.skeletonDataAsset = new SkeletonDataAsset();
            foreach (var animation in animations)
            {
                skeleton.skeletonDataAsset.AnimationDurations[animation.Name] = animation.Seconds;
            }
            return skeleton;
        }

        public static void AddTextures(params string[] paths)
        {
            foreach (var path in paths)
            {
                StartScene.AddBlankTexture(path);
            }
        }

        public static void AddClips(float seconds, params string[] paths)
        {
            foreach (var path in paths)
            {
                StartScene.AddBlankClip(path, seconds);
            }
        }
    }
}
