/*
 * Builds the boat selection strip on every arrival and tears it down on leaving. CreateItems makes
 * one Ship per prefab and loads its assembled flag. Sets from index 2 on are locked in the free
 * version. CheckBoats then decides which ships are assembled, open or locked. A click opens the
 * full-version page, plays a scroll and tap hint toward the current ship, or saves the chosen set
 * and opens the next page. _ships and StripManager items are refilled on each visit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.NGUI.Strip;
using Assets.FenvilorLib.Unity3D.Strip;
using letters.Scripts.Pages.BoatSelectionMenu;
using UnityEngine;

namespace letters.Scripts.Pages
{
    public class BoatSelectionPage : PageBase
    {
        #region Публичные поля и свойства

        public PageBase NavigatePage;

        public PageBase BabyModeNavigatePage;

        public PageBase GetFullVersionPage;

        public UITexture Background;

        public StripManager StripManager;

        public TapHandHint TapHint;

        public List<Ship> Prefabs = new List<Ship>();

        #endregion

        #region Приватные поля и свойства

        /// <summary>
        /// Filled in CreateItems and emptied in OnNavigatedFrom, so each visit starts with new ship
        /// objects.
        /// </summary>
        private readonly List<Ship> _ships = new List<Ship>();

        private OptionsProvider _optionsProvider;

        private MediaPlayer _mediaPlayer;

        private Storyboard _scrollStoryboard;

        #endregion

        #region Публичные методы

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            _optionsProvider = ((Application)EntryPointBase.Current).AppOptions;
            _mediaPlayer = ((Application)EntryPointBase.Current).AppMediaPlayer;

            _mediaPlayer.MakeBackgroundMusicLoud();
            _mediaPlayer.PlaySeaSound();
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();

            EntryPointBase.Current.PromoNotifyManager.ShowPopUps();

            // The background is scaled first, so that its x scale can set how far strip drags
            // move.
            Background.gameObject.GetComponent<Scaler>().Scale();
            StripManager.ScaleCoeffForDrag = Background.transform.localScale.x;

            // The order matters: click events need the ships to exist, and CheckBoats reads the
            // Assembled values set in CreateItems.
            CreateItems();
            AddClickEvents();
            CheckBoats();
            

            // Scrolls to the current ship on arrival, unless it is the first ship or its index is
            // out of range.
            if (_optionsProvider.ShipTypeIndex > 0 && _optionsProvider.ShipTypeIndex < Prefabs.Count)
                MoveToCurrentSet(-TimeSpan.FromSeconds(1), null);
        }

        public override void OnNavigatedFrom()
        {
            // ShowBoatHint turns manipulations off and back on; stopping it early would leave them
            // off, so they are turned back on here.
            StopAllCoroutines();
            StripManager.IsManipulationsEnabled = true;

            foreach (var ship in _ships)
                Destroy(ship.gameObject);

            _ships.Clear();

            StripManager.Strip.transform.localPosition = Vector3.zero;
            StripManager.Items.Clear();
            StripManager.Redraw();

            base.OnNavigatedFrom();
        }

        #endregion

        #region Приватные методы

        private void MoveToCurrentSet(TimeSpan beginTime, Action callBack = null)
        {
            // The previous scroll storyboard is removed before a new one is added to this object.
            Utilities.DestroyAnimations(_scrollStoryboard);
            var strip = StripManager.Strip.transform;

            _scrollStoryboard = gameObject.AddComponent<Storyboard>();
            var animation = new DoubleAnimation
                                {
                                    From = strip.localPosition.x,
                                    To = -_ships[_optionsProvider.ShipTypeIndex > _ships.Count - 1 ? 0 : _optionsProvider.ShipTypeIndex ].transform.localPosition.x,
                                    BeginTime = beginTime
                                };
            // Speed is 2500 units per second, so scrolling 1000 units takes 0.4 seconds.
            animation.Duration = TimeSpan.FromSeconds(Math.Abs(animation.To - animation.From) / 2500);

            animation.Tick += value => strip.localPosition = new Vector3((float)value, strip.localPosition.y);

            _scrollStoryboard.Children.Add(animation);

            _scrollStoryboard.Begin();
            _scrollStoryboard.Completed += (sender, args) =>
                                               {
                                                   if (callBack != null)
                                                       callBack();
                                               };
        }

        private void CreateItems()
        {
            for (var i = 0; i < Prefabs.Count; i++)
            {
                var ship = Instantiate(Prefabs[i]);
                if (ship == null)
                    continue;

                // The loop index becomes the ship's Set, and the saved "Boat{i}" flag becomes its
                // assembled state.
                ship.Init((Ship.Set)i, _optionsProvider.GetLettersSetValue(i));
                // In the free version, ships from index 2 onward lead to the full-version page.
                if (i > 1 && !((Application)EntryPointBase.Current).IsFullVersion)
                    ship.FullVersionLock();

                _ships.Add(ship);
                StripManager.AddNewItem(ship.GetComponent<StripItem>());
            }

            if (_optionsProvider.ShipTypeIndex < _ships.Count)
            {
                _ships[_optionsProvider.ShipTypeIndex].SetPulseAnimation(true);
            }
            StripManager.Redraw();
        }

        private void AddClickEvents()
        {
            for (var i = 0; i < _ships.Count; i++)
            {
                var index = i;
                _ships[i].Button.Click += (sender, args) => SelectShip(index);
            }
        }

        /// <summary>
        /// Checks in order: full-version lock, then a locked and unassembled ship past the first,
        /// then open selection. Only the last case saves the chosen set and opens the next page.
        /// </summary>
        private void SelectShip(int index)
        {
            _mediaPlayer.PlaySound("other/button_click_sound", false);

            if(_ships[index].FullVersionLocked)
                EntryPointBase.NavigationController.NavitageTo(GetFullVersionPage, EntryPointBase.LoadPage.Scrolling);
            else if (index > 0 && !_ships[index].Assembled && _ships[index].Locked)
            {
                // Ignores the click while a hint animation is still running.
                if(TapHint.IsAnimating) return;
                
                ShowTargetBoat();
            }
            else
            {
                // Baby mode sends the user to a different page.
                EntryPointBase.NavigationController.NavitageTo(_optionsProvider.IsBabyMode
                                                                   ? BabyModeNavigatePage
                                                                   : NavigatePage);
                _optionsProvider.CurrentLettersSet = index;
            }
        }

        private void ShowTargetBoat()
        {
            StripManager.IsManipulationsEnabled = false;
            MoveToCurrentSet(-TimeSpan.FromSeconds(0.5),
                             () => StartCoroutine(ShowBoatHint()));
        }

        /// <summary>
        /// Waits one frame, then moves the tap hand from a point below and to the left of the
        /// current ship onto it. After 3 seconds, dragging is allowed again.
        /// </summary>
        private IEnumerator ShowBoatHint()
        {
            yield return null;

            var from = _ships[_optionsProvider.ShipTypeIndex].transform.position + new Vector3(-0.3f, -0.5f);
            var to = _ships[_optionsProvider.ShipTypeIndex].transform.position;

            TapHint.Init(from, to, TimeSpan.FromSeconds(1), false);
            TapHint.Play();

            yield return new WaitForSeconds(3);

            StripManager.IsManipulationsEnabled = true;

            StopAllCoroutines();
        }

        /// <summary>
        /// The first ship is always available. Each later ship is shown assembled if it is
        /// assembled. It is open for assembly when the previous ship is assembled and it has no
        /// full-version lock. Otherwise it is locked. For example, if only ship 0 is assembled,
        /// ship 1 opens and ship 2 is locked. The method needs at least one ship.
        /// </summary>
        private void CheckBoats()
        {
            if (!_ships[0].Assembled)
                _ships[0].OpenForAssemble();

            for (var i = 1; i < _ships.Count; i++)
            {
                var ship = _ships[i];
                if (ship.Assembled)
                    ship.Assemble();
                else if (_ships[i - 1].Assembled && !ship.FullVersionLocked)
                    ship.OpenForAssemble();
                else ship.AssembledLock();
            }
        }

        #endregion
    }
}
