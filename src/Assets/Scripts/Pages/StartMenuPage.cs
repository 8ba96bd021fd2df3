/*
 * Runs the start menu. On the first visit it wires the buttons, hides external-link buttons
 * according to the application's flags and loads the music-button textures. On every visit it may
 * show the baby-mode promo, starts menu music when enabled and hides the full-version button in
 * the full version. The baby-mode, promo and next-step popups are built by CreateImagePopUpCustom,
 * and their buttons call NavigationController.GoBack. Toggling baby mode redraws and animates the
 * button half a second later through one reused timer field.
 */
using System;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.MoreGames;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.NGUI.Popup;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Popup;
using Assets.FenvilorLib.Unity3D.Timer;
using letters.Scripts.Pages.StartMenu;
using UnityEngine;

namespace letters.Scripts.Pages
{
    public class StartMenuPage : PageBase
    {
        private const string EnableMusicButtonPath = "Images/MainMenu/cut_music_1";
        private const string DisableMusicButtonPath = "Images/MainMenu/cut_music_2";

        public Transform PlayButton;
        public UIButtonSimpleBase NextStepButton;
        public UIButtonSimpleBase MusicButton;
        public UIButtonLockable RateUsButton;
        public BabyModeButtonView BabyModeButton;
        public UITexture MusicButtonTexture;
        public GameObject FullVersionButton;
        public GameObject MoreGames;

        public GameObject NextStepPopupPrefab;
        public GameObject BabyModePopupPrefab;
        public GameObject BabyModePopupPromoPrefab;

        /// <summary>
        /// Makes InitPage run only on the first navigation.
        /// </summary>
        private bool _isFirstRun = true;

        private Texture2D _musicTextureDisable;
        private Texture2D _musicTextureEnable;
        private INativePlugin _nativePlugin;
        private Application _application;

        private DispatcherTimer _timer;

        public override void OnNavigatedTo(object arg)
        {
            // InitPage sets _application, so it must run before the rest of this method reads it.
            if (_isFirstRun)
            {
                _isFirstRun = false;
                InitPage();
            }

            base.OnNavigatedTo(arg);

            ShowBabyModePromoForOldUser();

            if (_application.AppOptions.MusicEnabled)
            {
                _application.AppMediaPlayer.PlayBackgroundMusic("Sounds/BackgroundMusic/MenuSound", false);
            }
            _application.AppMediaPlayer.PlaySeaSound();

            if (_application.IsFullVersion)
            {
                FullVersionButton.SetActive(false);
            }

            FlurryAgent.Instance.logEvent("Start Menu Main page.");
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();

            if (NewsHelper.Instance.NeedShowPopUp)
            {
                NewsHelper.Instance.ShowPopUp();
            }

            _application.AppMediaPlayer.MakeBackgroundMusicLoud();
        }

        public override void OnNavigatedFromCompleted()
        {
            PlayButton.localScale = Vector3.one;
            base.OnNavigatedFromCompleted();
        }

        private void InitPage()
        {
            _application = (Application) EntryPointBase.Current;

            // Without external links, the rate, next-step, full-version and more-games buttons are
            // hidden. With links but before Passed3Hours, only the full-version button stays.
            if (!_application.ShowExternalLinks)
            {
                RateUsButton.gameObject.SetActive(false);
                NextStepButton.gameObject.SetActive(false);
                FullVersionButton.SetActive(false);
                MoreGames.SetActive(false);
            }
            else if (!((Application)EntryPointBase.Current).Passed3Hours)
            {
                RateUsButton.gameObject.SetActive(false);
                NextStepButton.gameObject.SetActive(false);
                MoreGames.SetActive(false);
            }

            _musicTextureDisable = EntryPointBase.ResourcesLoader.Load<Texture2D>(DisableMusicButtonPath);
            _musicTextureEnable = EntryPointBase.ResourcesLoader.Load<Texture2D>(EnableMusicButtonPath);
            MusicButtonTexture.mainTexture = _application.AppOptions.MusicEnabled ? _musicTextureEnable : _musicTextureDisable;

            _nativePlugin = new NativePluginFactory().GetNativePlugin();
            RateUsButton.Click += delegate { _nativePlugin.RateThisApp(); };
            NextStepButton.Click += OnNextStepButtonClick;
            MusicButton.Click += OnMusicButtonClick;

            //BabyMode
            BabyModeButton.SetButtonView(_application.AppOptions.IsBabyMode);
            BabyModeButton.Button.Click += OnBabyModeButtonClick;
        }

        private void OnBabyModeButtonClick(object sender, EventArgs e)
        {
            // The popup opens without animation; both buttons set AnimateOpenClose to true before
            // GoBack.
            var popUp = CreateImagePopUpCustom(BabyModePopupPrefab, false);
            var yesButton = popUp.YesButton.GetComponent<UIButtonLockable>();
            var uiSprite = popUp.YesButton.GetComponent<UISprite>();
            // The yes sprite shows the state being switched to: "off" while baby mode is on.
            uiSprite.spriteName = "info_button_" + (_application.AppOptions.IsBabyMode ? "off" : "on");
            var noButton = popUp.CancelButton.GetComponent<UIButtonSimpleBase>();

            yesButton.Click += delegate
            {
                PopUpBase.AnimateOpenClose = true;
                _application.AppOptions.IsBabyMode = !_application.AppOptions.IsBabyMode;
                FlurryAgent.Instance.logEvent("baby_mode_turned_" + (_application.AppOptions.IsBabyMode ? "on" : "off"));
                EntryPointBase.NavigationController.GoBack();
                ChangeBabyModeButton();
            };

            noButton.Click += delegate
            {
                PopUpBase.AnimateOpenClose = true;
                EntryPointBase.NavigationController.GoBack();
            };
        }

        private void ChangeBabyModeButton()
        {
            // The previous timer is destroyed, so repeated toggles leave one pending refresh.
            if (_timer != null)
            {
                Destroy(_timer);
            }

            _timer = gameObject.AddComponent<DispatcherTimer>();
            _timer.Interval = TimeSpan.FromSeconds(0.5);
            _timer.Tick += 
                delegate
                {
                    BabyModeButton.SetButtonView(_application.AppOptions.IsBabyMode);
                    BabyModeButton.Animation.Play();
                };
            _timer.Begin();
        }

        private void ShowBabyModePromoForOldUser()
        {
            // The promo appears on every visit until its yes button clears the flag.
            if (!_application.ShowBabyModePromo)
            {
                return;
            }

            var popUp = CreateImagePopUpCustom(BabyModePopupPromoPrefab, false);

            var yesButton = popUp.YesButton.GetComponent<UIButtonSimpleBase>();

            yesButton.Click += delegate
            {
                _application.ShowBabyModePromo = false;
                PopUpBase.AnimateOpenClose = true;
                EntryPointBase.NavigationController.GoBack();
            };    
        }

        /// <summary>
        /// Toggles the music option, stops or restarts the menu music and swaps the button texture
        /// to match.
        /// </summary>
        private void OnMusicButtonClick(object sender, EventArgs eventArgs)
        {
            if (_application.AppOptions.MusicEnabled)
            {
                _application.AppOptions.MusicEnabled = false;
                _application.AppMediaPlayer.StopBackgroundMusic();
                MusicButtonTexture.mainTexture = _musicTextureDisable;
            }
            else
            {
                _application.AppOptions.MusicEnabled = true;
                _application.AppMediaPlayer.PlayBackgroundMusic("Sounds/BackgroundMusic/MenuSound", false);
                MusicButtonTexture.mainTexture = _musicTextureEnable;
            }
        }

        private SimpleImagePopUp CreateImagePopUpCustom(GameObject popupPrefab, bool animateOpenClose)
        {
            // The animation flag is set on PopUpBase itself, not on the new popup.
            PopUpBase.AnimateOpenClose = animateOpenClose;
            // The popup becomes a child of this page with unit scale at the centre and is
            // registered in PopUps.
            var popUpGo = NGUITools.AddChild(gameObject, popupPrefab);
            popUpGo.transform.localScale = Vector3.one;
            popUpGo.transform.localPosition = Vector3.zero;
            var popUp = popUpGo.GetComponent<SimpleImagePopUp>();
            PopUps.Add(popUp);
            return popUp;
        }

        private void OnNextStepButtonClick(object sender, EventArgs args)
        {
            var popUp =  CreateImagePopUpCustom(NextStepPopupPrefab, true);
            var texture = popUp.PopUpWidget.GetComponent<UITexture>();
            Texture backgroundTexture = null;
            
            // A background is loaded only when the widget has none. Otherwise backgroundTexture
            // stays null and null is what gets unloaded on close.
            if (texture == null || texture.mainTexture == null)
            {
                backgroundTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/NextStep/next_step");
                texture.mainTexture = backgroundTexture;
            }

            var yesButton = popUp.YesButton.GetComponent<UIButtonLockable>();
            // The yes button gets a 2000 ms unlock hold and child lock.
            yesButton.UnlockHoldMilliseconds = 2000;
            yesButton.UseChildLock = true;
            yesButton.Click += delegate
            {
                INativePlugin nativePlugin = new NativePluginFactory().GetNativePlugin();
                // Asks the native plugin to show the app whose free-version id belongs to
                // ShortName.
                nativePlugin.ShowOtherApp(AppData.GetFreeVersionId(ShortName));
                EntryPointBase.NavigationController.GoBack();
            };

            popUp.ClosedEvent += () => EntryPointBase.ResourcesLoader.Unload(backgroundTexture);

            var noButton = popUp.CancelButton.GetComponent<UIButtonSimpleBase>();
            noButton.Click += delegate { EntryPointBase.NavigationController.GoBack(); };
        }

        private const string ShortName = "phonics";
    }
}
