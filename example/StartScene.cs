/*
 * Builds the start scene in code: an inactive Prefabs holder for template objects, blank textures
 * and clips registered under fixed resource paths, and an inactive Application root whose fields
 * are filled before it is switched on. Each Build call replaces Prefabs with a new holder. Add,
 * BuildPopUp and the asset helpers are used by Build and can also be called afterwards, and the
 * pop-up builder needs Prefabs to be set first.
 */
using System.Linq;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.NGUI.Popup;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Scripts;
using letters.Scripts.Pages;
using letters.Scripts.Pages.StartMenu;
using UnityEngine;
using Application = letters.Scripts.Application;

namespace letters.Example
{
    /// <summary>
    /// Does the Unity player's part for the start: puts the objects of the start scene and the assets they
    /// load where the engine finds them, as the scene and the player's asset database would hold them.
    /// </summary>
    public static class StartScene
    {
        /// <summary>
        /// Parent of the loading screen and pop-up templates; while it stays inactive, the Awake
        /// and Update of components under it do not run.
        /// </summary>
        public static GameObject Prefabs;

        /// <summary>Builds the start scene; configure sets the application's fields as the scene would before Awake.</summary>
        public static Application Build(System.Action<Application> configure = null)
        {
            Prefabs = new GameObject("Prefabs");
            Prefabs.SetActive(false);
            AddBlankAssets();

            var root = new GameObject("Application");
            // The root stays inactive while the fields are set and configure runs. Unity puts off
            // Awake on an inactive object until SetActive(true) below, so Application's Awake sees
            // the filled fields.
            root.SetActive(false);
            var application = root.AddComponent<Application>();
            application.SpineLoadingScreenPrefab = Add<SpineLoadingScreen>(Prefabs, "SpineLoadingScreen");
            // UI Root is a separate, active object, not under Prefabs or the application root.
            application.StartPage = BuildStartMenuPage(new GameObject("UI Root")).gameObject;
            if (configure != null)
            {
                configure(application);
            }
            root.SetActive(true);
            return application;
        }

        /// <summary>Runs frames until the page on top of the navigation stack has been shown.</summary>
        public static void RunUntilShown()
        {
            Engine.Run(1f);
        }

        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            var gameObject = new GameObject(name);
            // Passing false keeps the new object's local position, rotation and scale as created,
            // instead of preserving its world placement.
            gameObject.transform.SetParent(parent.transform, false);
            return gameObject.AddComponent<T>();
        }

        public static void AddBlankTexture(string path)
        {
            // Registers a 1x1 texture named after its path, enough for that path to resolve to a
            // texture.
            Resources.Add(path, new Texture2D(1, 1) { name = path });
        }

        public static void AddBlankClip(string path, float seconds = 1f)
        {
            // The clip is mono, 44100 Hz and not streamed. Its sample count is seconds times
            // 44100, truncated: 60 s gives 2,646,000 samples and 0.5 s gives 22,050.
            Resources.Add(path, AudioClip.Create(path, (int) (seconds * 44100), 1, 44100, false));
        }

        private static void AddBlankAssets()
        {
            foreach (var path in new[] { "Images/MainMenu/cut_music_1", "Images/MainMenu/cut_music_2", "Images/NextStep/next_step",
                "Images/BabyMode/button_on_1", "Images/BabyMode/button_on_2", "Images/BabyMode/button_off_1", "Images/BabyMode/button_off_2" })
            {
                AddBlankTexture(path);
            }
            AddBlankClip("Sounds/BackgroundMusic/MenuSound", 60f);
            AddBlankClip("Sounds/BackgroundEffects/sea_ambience", 60f);
        }

        private static StartMenuPage BuildStartMenuPage(GameObject uiRoot)
        {
            var page = Add<StartMenuPage>(uiRoot, "StartMenuPage");
            var go = page.gameObject;
            // PlayButton, FullVersionButton and MoreGames are bare objects without components; the
            // other controls get components of the types their fields hold.
            page.PlayButton = new GameObject("PlayButton").transform;
            page.PlayButton.SetParent(go.transform, false);
            page.NextStepButton = Add<UIButtonSimpleBase>(go, "NextStepButton");
            page.MusicButton = Add<UIButtonSimpleBase>(go, "MusicButton");
            page.MusicButtonTexture = page.MusicButton.gameObject.AddComponent<UITexture>();
            page.RateUsButton = Add<UIButtonLockable>(go, "RateUsButton");
            page.FullVersionButton = new GameObject("FullVersionButton");
            page.FullVersionButton.transform.SetParent(go.transform, false);
            page.MoreGames = new GameObject("MoreGames");
            page.MoreGames.transform.SetParent(go.transform, false);
            page.BabyModeButton = Add<BabyModeButtonView>(go, "BabyModeButton");
            // The baby-mode view's button, texture and animation all sit on the view's own object.
            page.BabyModeButton.Button = page.BabyModeButton.gameObject.AddComponent<UIButtonSimpleBase>();
            page.BabyModeButton.Texture = page.BabyModeButton.gameObject.AddComponent<UITexture>();
            page.BabyModeButton.Animation = page.BabyModeButton.gameObject.AddComponent<Animation>();
            // The pop-ups are built under Prefabs, so they stay inactive.
            page.NextStepPopupPrefab = BuildPopUp("NextStepPopup");
            page.BabyModePopupPrefab = BuildPopUp("BabyModePopup");
            page.BabyModePopupPromoPrefab = BuildPopUp("BabyModePopupPromo");
            return page;
        }

        private static GameObject BuildPopUp(string name)
        {
            var popUp = Add<SimpleImagePopUp>(Prefabs, name);
            // Image, YesButton and CancelButton are child objects of the pop-up; YesButton also
            // carries a UISprite beside its lockable button.
            popUp.PopUpWidget = Add<UITexture>(popUp.gameObject, "Image").gameObject;
            popUp.YesButton = Add<UIButtonLockable>(popUp.gameObject, "YesButton").gameObject;
            popUp.YesButton.AddComponent<UISprite>();
            popUp.CancelButton = Add<UIButtonSimpleBase>(popUp.gameObject, "CancelButton").gameObject;
            return popUp.gameObject;
        }
    }
}
