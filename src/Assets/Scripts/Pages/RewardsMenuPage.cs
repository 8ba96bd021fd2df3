/*
 * Runs the rewards pier page: on arrival it counts completed letter sets, places the matching
 * ships, and, when asked, sails the newest ship in while a cat character speaks. OnNavigatedTo
 * decides which ships to show, OnNavigatedToCompleted picks an intro, visit or hint sequence and
 * starts the swim, and the leaving handlers stop coroutines and sounds and destroy the ships. Ship
 * voice-over lengths come back through each ship's OnShipMove to animate the cat. The reset button
 * opens a confirm popup whose yes action wipes stored progress and navigates back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.NGUI.Popup;
using letters.Scripts.Pages.RewardMenu;
using Spine.Unity;
using UnityEngine;
using Assets.FenvilorLib.Unity3D.Application;
using PopUpBase = Assets.FenvilorLib.Unity3D.Popup.PopUpBase;
using UIButtonSimpleBase = Assets.FenvilorLib.Unity3D.Pages.UIButtonSimpleBase;

namespace letters.Scripts.Pages
{
    public class RewardsMenuPage : PageBase
    {
        const int NoSelectedShip = -1;
        public List<ShipAnimationAndState> ShipsList = new List<ShipAnimationAndState>();
        public SkeletonAnimation Cat;
        public Transform PlayButton;
        public UIButtonLockable ResetButton;
        public UISprite ResetButtonSprite;
        public TapHandHint TapHint;
        public GameObject ResetPopup;
        public Animator PlayButtonAnimator;
        /// <summary>
        /// Set from the navigation argument; true means the ship of the last opened set sails in
        /// instead of appearing parked.
        /// </summary>
        public bool StartShipAnimation = false;
        bool _firstIntroDone;
        /// <summary>
        /// Index of the last ship to show, -1 when no letters set is complete.
        /// </summary>
        int _shipIndex = NoSelectedShip;
        int _lastOpenShip;
        bool _hintCompleted;
        OptionsProvider _optionsProvider;
        MediaPlayer _mediaPlayer;

        public Material[] Spine;

        protected override void Awake()
        {
            base.Awake();
            _optionsProvider = ((Application)EntryPointBase.Current).AppOptions;
            _mediaPlayer = ((Application)EntryPointBase.Current).AppMediaPlayer;
            ResetButton.Click += (sender, args) =>
            {
                ShowPopup(ResetPopup, ResetAllProgress);
            };
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            // A non-null argument must be a bool, or the cast throws.
            if (arg != null)
            {
                StartShipAnimation = (bool)arg;
            }
            _mediaPlayer.MakeBackgroundMusicQuiet();
            _mediaPlayer.PlaySeaSound();
            // The reset button is usable only once ShipTypeIndex is above 0.
            SetResetButton(_optionsProvider.ShipTypeIndex > 0);
            for (var i = 0; i < ShipsList.Count; i++)
            {
                ShipsList[i].OnShipMove += CatSpeak;
                // Each completed set raises _shipIndex by one from -1, so two completed sets give
                // 1 and ships 0 and 1 are shown.
                if (!_optionsProvider.GetlettersSetProgress(i))
                {
                    continue;
                }
                _shipIndex++;
            }

            // Marks the ship that swims in rather than appearing parked.
            _lastOpenShip = _optionsProvider.CurrentLettersSet;
            ShowShip();
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();
            Cat.state.ClearTracks();
            Cat.state.SetAnimation(1, "idle", true);
            if (!StartShipAnimation)
            {
                string soundName;
                // The intro plays only when no set is complete and until progress is reset; while
                // ShipTypeIndex is below the ship count a visit line plays, and otherwise the hint
                // sequence runs with no spoken line.
                if (!_firstIntroDone && _shipIndex == NoSelectedShip)
                {
                    _firstIntroDone = true;
                    soundName = "Acts/RewardsMenu/PierIntro";
                }
                else if (_optionsProvider.ShipTypeIndex < ShipsList.Count)
                {
                    soundName = "Acts/RewardsMenu/PierVisit_" + UnityEngine.Random.Range(1, 2);
                }
                else
                {
                    soundName = string.Empty;
                    StartCoroutine(ShowHints());
                }
                if (!string.IsNullOrEmpty(soundName))
                {
                    StartCoroutine(WaitSpeak(soundName));
                }
            }
            // Runs on every arrival but only acts while StartShipAnimation is still set.
            ShipAnimation();
        }

        public override void OnNavigatedFrom()
        {
            // Stopping coroutines first keeps delayed speech and tap hints from starting after the
            // page is left.
            StopAllCoroutines();
            _mediaPlayer.StopAllSounds();
            base.OnNavigatedFrom();
        }

        public override void OnNavigatedFromCompleted()
        {
            PlayButtonAnimator.enabled = false;
            PlayButton.localScale = Vector3.one;
            DestroyShip();
            // Reset so the next OnNavigatedTo counts completed sets from -1 again.
            _shipIndex = NoSelectedShip;
            base.OnNavigatedFromCompleted();
        }

        void SetResetButton(bool enable)
        {
            ResetButton.GetComponent<BoxCollider>().enabled = enable;
            ResetButton.GetComponent<UIImageButtonSimple>().enabled = enable;
            // Only disabling swaps the sprite; enabling leaves the sprite name as it is.
            if (!enable)
            {
                ResetButtonSprite.spriteName = "cut_button_reset_3";
            }
        }

        void CatSpeak(double soundLength)
        {
            StartCoroutine(StartSpeak((float)soundLength));
        }

        IEnumerator StartSpeak(float duration)
        {
            // Track 1 loops the speak animation for the given seconds, then returns to idle.
            Cat.state.SetAnimation(1, "speak", true);
            yield return new WaitForSeconds(duration);
            Cat.state.SetAnimation(1, "idle", true);
        }

        void DestroyShip()
        {
            foreach (var ship in ShipsList)
            {
                ship.ShipDestroy();
            }
        }

        /// <summary>
        /// Timeline: after 1 s the return line plays with the cat speaking, 7 s later the tap hint
        /// points at the play button, and 6 s after that at the reset button.
        /// </summary>
        IEnumerator ShowHints()
        {
            _mediaPlayer.StopAllSounds();
            yield return new WaitForSeconds(1f);
            CatSpeak(_mediaPlayer.GetSoundDuration("Acts/RewardsMenu/Pier_ReturnToFullPier").Seconds);
            _mediaPlayer.PlaySoundsLine("Acts/RewardsMenu/Pier_ReturnToFullPier");
            yield return new WaitForSeconds(7f);
            ShowTapHint(PlayButton);
            yield return new WaitForSeconds(6f);
            ShowTapHint(ResetButton.transform);
        }

        void ShowTapHint(Transform target)
        {
            // StopHints sets this flag when a popup opens, after which no further hints appear.
            if (_hintCompleted)
            {
                return;
            }
            // The hand moves over one second from 0.3 left and 0.5 below the target's world
            // position onto the target.
            var init = target.position + new Vector3(-0.3F, -0.5F, 0.0f);
            var end = target.position;
            TapHint.Init(init, end, TimeSpan.FromSeconds(1d), false);
            TapHint.Play();
        }

        void StopHints()
        {
            TapHint.Stop();
            _hintCompleted = true;
        }

        void ShowShip()
        {
            // Without an animation, ships 0 to _shipIndex appear parked; with one, _lastOpenShip
            // is skipped because ShipAnimation creates it through ShipSwims.
            if (!StartShipAnimation && _shipIndex >= 0)
            {
                for (var i = 0; i <= _shipIndex; i++)
                {
                    ShipsList[i].ShipShow();
                }
            }
            else if (_shipIndex >= 0 && _shipIndex <= ShipsList.Count)
            {
                for (var i = 0; i <= _shipIndex; i++)
                {
                    if (i == _lastOpenShip)
                    {
                        continue;
                    }
                    ShipsList[i].ShipShow();
                }
            }
        }

        void ShipAnimation()
        {
            if (_shipIndex >= 0 && _shipIndex < ShipsList.Count && StartShipAnimation)
            {
                // Cleared first so the swim happens only once per navigation that asked for it.
                StartShipAnimation = false;
                ShipsList[_lastOpenShip].ShipSwims();
                var water = ShipsList[_shipIndex].gameObject.GetComponent<BoatWaterAnimation>();
                if (water == null)
                {
                    return;
                }
                water.Init(1f);
            }
        }

        void ResetAllProgress()
        {
            Cat.state.ClearTracks();
            Cat.state.SetAnimation(1, "idle", true);
            TapHint.Stop();
            _firstIntroDone = false;
            _mediaPlayer.StopAllSounds();
            SetResetButton(false);
            _optionsProvider.CurrentLettersSet = 0;
            _optionsProvider.ShipTypeIndex = 0;
            _optionsProvider.CurrentOpenActivity = 0;
            // The per-set flags and ship progress are cleared for each ship index before the
            // activity totals are zeroed.
            for (var i = 0; i < ShipsList.Count; i++)
            {
                _optionsProvider.SaveLettersSetValue(i, false);
                _optionsProvider.SaveShipProgress(i, 0);
                _optionsProvider.SavelettersSetProgress(i, false);
            }
            _optionsProvider.NamingProgress = 0;
            _optionsProvider.FormingProgress = 0;
            _optionsProvider.RecognizingProgress = 0;
            _optionsProvider.LowerCaseProgress = 0;
            _optionsProvider.IdentifyingProgress = 0;
            _optionsProvider.DolphinProgress = 0;
            DestroyShip();
            EntryPointBase.NavigationController.GoBack();
        }

        IEnumerator WaitSpeak(string soundPier)
        {
            yield return new WaitForSeconds(1f);
            CatSpeak(_mediaPlayer.GetSoundDuration(soundPier).Seconds);
            _mediaPlayer.PlaySoundsLine(soundPier);
        }

        void ShowPopup(GameObject prefab, Action yesButtonAction)
        {
            // Hints are stopped before the popup opens so none point at buttons behind it.
            StopHints();
            var popup = CreateImagePopUpCustom(prefab);
            var yesBtnLockable = popup.YesButton.GetComponent<UIButtonLockable>();
            yesBtnLockable.UseChildLock = true;
            yesBtnLockable.Click += (o, eventArgs) =>
            {
                yesButtonAction();
            };
            var noButton = popup.CancelButton.GetComponent<UIButtonSimpleBase>();
            noButton.Click += (o, eventArgs) =>
            {
                EntryPointBase.NavigationController.GoBack();
            };
        }

        SimpleImagePopUp CreateImagePopUpCustom(GameObject prefab)
        {
            // The popup is added as an NGUI child of the page at the page origin with unit scale,
            // and is registered in PopUps.
            PopUpBase.AnimateOpenClose = true;
            var popUpObject = NGUITools.AddChild(gameObject, prefab);
            popUpObject.transform.localScale = Vector3.one;
            popUpObject.transform.localPosition = Vector3.zero;
            var result = popUpObject.GetComponent<SimpleImagePopUp>();
            PopUps.Add(result);
            return result;
        }
    }
}
