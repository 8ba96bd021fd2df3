/*
 * Starts the application. Awake chooses how resources load, creates the shared Loading object
 * inactive under this component and counts the launch. Start then asks the subclass for its
 * navigation controller and shows the start page in the LoadTypeBase style. The static service
 * fields are shared by every instance, and Awake and Start overwrite them.
 */
using System;
using Assets.FenvilorLib.Unity3D.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.LocalStorage;
using Assets.FenvilorLib.Unity3D.Media;
using Assets.FenvilorLib.Unity3D.MoreGames;
using Assets.FenvilorLib.Unity3D.NGUI.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Application
{
    /// <summary>
    /// The component the engine starts: holds the application's services and shows the start page.
    /// </summary>
    public abstract class EntryPointBase : MonoBehaviour
    {
        public enum LoadPage
        {
            LoadingPage,
            Scrolling
        }

        #region Статические сервисы

        public static EntryPointBase Current;
        public static OptionsProviderBase Options;
        public static MediaPlayerBase MediaPlayer;
        public static FullVersionHelperBase FullVersionHelper;
        public static GameObject Loading;
        public static NavigationControllerBase NavigationController;
        public static ResourcesLoaderBase ResourcesLoader;

        #endregion

        #region Настройки

        public GameObject StartPage;
        public bool LoadBytes;
        public bool ShowExternalLinks;
        public LoadPage LoadTypeBase = LoadPage.LoadingPage;
        public GameObject MoreGamesPrefab;
        public PromoNotifyManager PromoNotifyManager = new PromoNotifyManager();

        #endregion

        /// <summary>
        /// The store's answer: the full version has been paid for.
        /// </summary>
        public bool IsFullVersion
        {
            get { return Store.IsFullVersionPaid; }
        }

        protected virtual void Awake()
        {
            ResourcesLoader = LoadBytes ? (ResourcesLoaderBase)new ResourcesLoaderBytes() : new ResourcesLoaderDefault();

            Loading = new GameObject("Loading");
            // Passing false keeps the local values, so Loading sits at this object's local origin.
            Loading.transform.SetParent(transform, false);
            Loading.SetActive(false);

            // Awake does not assign Options, so it has to be set before this runs.
            CountLaunch();
        }

        protected virtual void Start()
        {
            NavigationController = InitNavigationController();
            NavigationController.ShowStartPage(LoadTypeBase);
        }

        public abstract NavigationControllerBase InitNavigationController();

        private void CountLaunch()
        {
            // A count of 0 means no launch is stored yet, so FirstLaunch is recorded once. Each
            // Awake then adds one; on the first run the count goes from 0 to 1.
            if (Options.LaunchCount == 0)
            {
                Options.FirstLaunch = DateTime.Now;
            }

            Options.LaunchCount++;
        }
    }
}
