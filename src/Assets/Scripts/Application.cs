/*
 * Bootstraps the app as a Unity component derived from the library's application base, and
 * publishes itself and its services through static EntryPointBase slots that other scripts read.
 * Awake sets up options, the full-version helper, the custom loading screen and the media player
 * around base.Awake. Start replaces the base loading object with the custom one and can trigger
 * asset loading. InitNavigationController builds the navigation controller from the start page.
 */
using System;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using Assets.FenvilorLib.Unity3D.NGUI.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.Popup;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using UnityEngine;

namespace letters.Scripts
{
    public class Application : Assets.FenvilorLib.Unity3D.NGUI.Application.ApplicationBase
    {
        public static SpineNavigationController AppNavigationController;
        public OptionsProvider AppOptions;
        public MediaPlayer AppMediaPlayer;

        public Material WhiteShader;
        public bool ShowBabyModePromo = false;

        public SpineLoadingScreen SpineLoadingScreenPrefab;
        private GameObject _customLoading;

        public bool Passed3Hours = false;

        /// <summary>
        /// Holds "_USA" only when the native plugin reports language "en" and country "US";
        /// otherwise it stays empty.
        /// </summary>
        public string PrefixLanguage = string.Empty;

        protected override void Awake()
        {
            // Set first so EntryPointBase.Current is this instance before anything else runs;
            // MediaPlayer.PlayBackgroundMusic casts it back to Application.
            EntryPointBase.Current = this;

            //Do not turn off screen
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            GetLocalize();

            AppOptions = new OptionsProvider();
            EntryPointBase.Options = AppOptions;
            NotificationBase.Options = AppOptions;

            EntryPointBase.FullVersionHelper = new FullVersionHelperBase();

            ShowBabyModePromo = AppOptions.LaunchCount == 0;
            InitLoading();

            // True once more than three hours separate FirstLaunch from the current local time; it
            // is checked once per Awake.
            Passed3Hours = DateTime.Now - AppOptions.FirstLaunch >
                           TimeSpan.FromHours(3);

            base.Awake();

            // Created after base.Awake; its constructor loads the menu music through
            // EntryPointBase.ResourcesLoader.
            EntryPointBase.MediaPlayer = AppMediaPlayer = new MediaPlayer(gameObject, "Sounds/");
        }

        private void InitLoading()
        {
            _customLoading = gameObject.AddChild(SpineLoadingScreenPrefab.gameObject, true);
        }

        protected override void Start()
        {
            base.Start();
            // The base class's loading object is destroyed and replaced by the Spine loading
            // screen that InitLoading instantiated during Awake.
            Destroy(EntryPointBase.Loading);
            EntryPointBase.Loading = _customLoading;

            if (LoadBytes)
            {
                EntryPointBase.Loading.GetComponent<Assets.FenvilorLib.Unity3D.Pages.NGUI.ResourcesLoader.ResourcesLoaderSettingsNGUI>().LoadAssets();
            }
        }

        public override Assets.FenvilorLib.Unity3D.Pages.NavigationControllerBase InitNavigationController()
        {
            AppNavigationController = new SpineNavigationController(StartPage.GetComponent<Assets.FenvilorLib.Unity3D.NGUI.Pages.PageBase>());
            EntryPointBase.NavigationController = AppNavigationController;

            return EntryPointBase.NavigationController;
        }

        private void GetLocalize()
        {
            INativePlugin nativePlugin = new NativePluginFactory().GetNativePlugin();
            PrefixLanguage = nativePlugin.Language() == "en" && nativePlugin.Country() == "US" ? "_USA" : string.Empty;
        }
    }
}
