/*
 * Drives the rewards workshop page and the pier page, each built as the scene holds it, by
 * stepping game time with Engine. Arrive saves options for a set and a part, opens the page stack
 * up to the activity, and wires and opens the rewards page with its ship-parts prefab. PierPage
 * wires the pier with seven ship places, a reset button and its confirmation pop-up. Tests drag
 * parts using screen points made by adding Centre to world positions. They then check saved
 * options through Options, the last clip through Last, and which page is current. _map keeps the
 * map page from the latest Arrive.
 */
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Drag;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.NGUI.Popup;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Example;
using letters.Scripts;
using letters.Scripts.Pages;
using letters.Scripts.Pages.RewardMenu;
using letters.Scripts.Pages.Rewards;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class RewardsTests
    {
        /// <summary>
        /// Clip path prefixes for the workshop page and the pier page.
        /// </summary>
        private const string Acts = "Sounds/Acts/RewardsPage/", Pier = "Sounds/Acts/RewardsMenu/";
        /// <summary>
        /// Added to a world position to make the screen point that Game.Drag takes.
        /// </summary>
        private static readonly Vector3 Centre = new Vector3(1024f, 768f);
        /// <summary>
        /// Set by each Arrive to the map page opened beneath the activity; the home button and the
        /// back key lead back to it in these tests.
        /// </summary>
        private static PageBase _map;

        [Fact]
        public void APartDroppedOnTheShipIsInstalledAndSaved()
        {
            // Set 0 with no part installed yet: the intro plays first, the first task clip about 3
            // s later, and the part waits at its start position.
            var page = Arrive(0, 0);
            var part = Part(page, 0);
            Assert.Equal("Images/BG/Rewards_cut_back_boat_workshop", page.Background.mainTexture.name);
            Assert.Equal(Acts + "workshop_intro", Last());
            Engine.Run(3.1f);
            Assert.Equal(Acts + "Workshop_1a", Last());
            Assert.Equal(part.StartPosition, part.transform.localPosition);

            // Dropping the part on the ship plays the reply and the install sound, snaps the part
            // to its end position, saves ship progress 1, and moves CurrentOpenActivity on to 1.
            DropOnShip(page, part);
            Assert.Equal(new[] { Acts + "Workshop_1b", Acts + "Effects/boat_part_install" }, AudioSource.Played.TakeLast(2));
            Assert.Equal(part.EndPosition, part.transform.localPosition);
            Assert.Equal(1, Options.GetShipProgress(0));
            Assert.Equal(1, Options.CurrentOpenActivity);
            Assert.True(page.HomeButton.gameObject.activeSelf);
            // After 3 s the tap hint points at the home button, which leads back to the map.
            Engine.Run(3f);
            Assert.Equal(page.HomeButton.transform.position, page.TapHint.TargetPosition);
            Game.Click(page.HomeButton);
            Assert.Same(_map, Game.CurrentPage);
        }

        [Fact]
        public void TheSeventhPartFinishesTheSetAndTheShipSwimsToThePier()
        {
            // Index 6 is the seventh and last part of set 1. Pages[1] is the pier, second in the
            // stack Arrive builds.
            var page = Arrive(1, 6);
            var pier = (RewardsMenuPage) NavigationControllerBase.Pages[1];
            Engine.Run(3f);
            Assert.Equal(Acts + "Workshop_last_a", Last());
            DropOnShip(page, Part(page, 6));

            // Finishing marks set 1 done, resets activity and ship progress (checked as a sum of
            // 0), and raises ShipTypeIndex from 1 to 2.
            Assert.True(Options.GetLettersSetValue(1) && Options.GetlettersSetProgress(1));
            Assert.Equal(0, Options.CurrentOpenActivity + Options.GetShipProgress(1));
            Assert.Equal(2, Options.ShipTypeIndex);
            // 2.1 s later the ship is moving, with ship_moving playing and the ship container's
            // first child past x -1200.
            Engine.Run(2.1f);
            Assert.True(page.ShipTrick.activeSelf && page.HomeButton.gameObject.activeSelf);
            Assert.Equal("Sounds/other/ship_moving", Last());
            Assert.True(page.ShipContainer.transform.GetChild(0).localPosition.x > -1200f);

            // 5 s later the stack is down to two pages with the pier current. Ship 0 is parked,
            // the cat speaks on track 1 and Pier_1 plays. After 5 s more, Parked_1 plays and ship
            // 1, the new one, is parked.
            Engine.Run(5f);
            Assert.Same(pier, Game.CurrentPage);
            Assert.Equal(2, NavigationControllerBase.Pages.Count);
            Assert.Equal(pier.ShipsList[0].EndPosition, pier.ShipsList[0].transform.localPosition);
            Assert.Equal("speak", pier.Cat.state.GetCurrent(1).AnimationName);
            Assert.Equal(Pier + "Pier_1", Last());
            Engine.Run(5f);
            Assert.Equal(Pier + "Parked_1", Last());
            Assert.Equal(pier.ShipsList[1].EndPosition, pier.ShipsList[1].transform.localPosition);
        }

        [Fact]
        public void TheResetPopUpClearsAllProgressBehindTheChildLock()
        {
            Game.Start();
            // Two finished sets (ShipTypeIndex 2) plus naming progress give the reset something to
            // clear.
            Finish(2);
            Options.NamingProgress = 2;
            var pier = Game.Open(PierPage());
            var reset = pier.ResetButton.GetComponent<BoxCollider>();
            Engine.Run(0.6f);
            Assert.Equal(Pier + "PierVisit_1", Last());
            Assert.Equal(pier.ShipsList[1].EndPosition, pier.ShipsList[1].transform.localPosition);
            Assert.True(reset.enabled);

            // Cancel closes the pop-up within 0.3 s without clearing anything.
            Game.Click(reset);
            Game.Click(Popup(pier).CancelButton.transform);
            Engine.Run(0.3f);
            Assert.Null(Popup(pier));
            Game.Click(reset);
            // The first Yes leaves ShipTypeIndex at 2. Clearing happens only on the second Yes,
            // pressed with the extra 2.1f argument.
            Game.Click(Popup(pier).YesButton.transform);
            Assert.Equal(2, Options.ShipTypeIndex);
            Game.Click(Popup(pier).YesButton.transform, 2.1f);
            Engine.Run(0.3f);

            // After the reset every counter is 0 and no set is finished. The reset button is
            // disabled and shows cut_button_reset_3, and no parked ship is left.
            Assert.Null(Popup(pier));
            Assert.Equal(0, Options.ShipTypeIndex + Options.NamingProgress + Options.GetShipProgress(1));
            Assert.False(Options.GetLettersSetValue(0) || Options.GetlettersSetProgress(1) || reset.enabled);
            Assert.Equal("cut_button_reset_3", pier.ResetButtonSprite.spriteName);
            Assert.Null(pier.GetComponentInChildren<BoatWaterAnimation>());
            // Choosing a ship again in boat selection and going back plays the pier intro and
            // re-enables reset with its normal sprite.
            Game.Open(Game.Page<PageBase>("BoatSelection"));
            Options.ShipTypeIndex = 1;
            EntryPointBase.NavigationController.GoBack();
            Engine.Run(2f);
            Assert.Equal(Pier + "PierIntro", Last());
            Assert.True(reset.enabled);
            Assert.Equal("cut_button_reset_1", pier.ResetButtonSprite.spriteName);
        }

        [Fact]
        public void APartDroppedOffTheShipStaysLooseWithinTheScreenAndTheBackKeyWaitsForTheHomeButton()
        {
            var page = Arrive(2, 5);
            var part = Part(page, 5);
            // Parts before the current one are already installed at their end positions, and later
            // ones are hidden.
            Assert.Equal(Part(page, 4).EndPosition, Part(page, 4).transform.localPosition);
            Assert.False(Part(page, 6).gameObject.activeSelf);
            Engine.Run(2.5f);
            Assert.Equal(Acts + "Workshop_almostdone_a", Last());
            Engine.Run(2.5f);
            // After 5 s, a drag that starts away from any part shows the drag hint.
            Game.Drag(Centre + new Vector3(800f, 600f), Centre);
            Assert.True(page.DragHint.gameObject.activeSelf);

            // Flinging the part far up and left leaves it at (-974, 718), 50 in from -1024 and
            // from 768, which is half its 100-unit collider. The drag also hides the hint.
            Game.Drag(part.transform.position + Centre, new Vector2(-500f, 2000f));
            Assert.False(page.DragHint.gameObject.activeSelf);
            Assert.Equal(new Vector3(-974f, 718f), part.transform.localPosition);
            // While the part is loose the back key keeps the page and the activity stays at 5.
            // Once the part is installed, Escape goes to the map.
            Input.PressKey(KeyCode.Escape);
            Engine.Run(1f);
            Assert.Same(page, Game.CurrentPage);
            Assert.Equal(5, Options.CurrentOpenActivity);

            DropOnShip(page, part);
            Assert.Equal(6, Options.CurrentOpenActivity);
            Input.PressKey(KeyCode.Escape);
            Engine.Run(1f);
            Assert.Same(_map, Game.CurrentPage);
        }

        [Fact]
        public void ARewardedActivityGivesNoPartAndAWholeShipSendsHomeToThePier()
        {
            // With IsSameActivity the page plays WorkShopSameActivity, shows no new part 2, keeps
            // the installed part 1, and offers the home button.
            var page = Arrive(0, 2, same: true);
            Assert.Equal(Acts + "WorkShopSameActivity", Last());
            Assert.False(Part(page, 2).gameObject.activeSelf);
            Assert.True(Part(page, 1).gameObject.activeSelf && page.HomeButton.gameObject.activeSelf);
            Game.Click(page.HomeButton);
            Assert.Same(_map, Game.CurrentPage);

            // A fresh Arrive restarts the game. Finishing set 3's ship and pressing home reaches
            // the pier within 5 s, with two pages on the stack.
            page = Arrive(3, 6);
            Engine.Run(3f);
            DropOnShip(page, Part(page, 6));
            Engine.Run(2.1f);
            Game.Click(page.HomeButton);
            Engine.Run(5f);
            Assert.Same(NavigationControllerBase.Pages[1], Game.CurrentPage);
            Assert.Equal(2, NavigationControllerBase.Pages.Count);
        }

        [Fact]
        public void AFullPierHintsAtPlayThenAtReset()
        {
            Game.Start();
            // All seven sets finished: every ship starts parked and the full-pier clip plays. The
            // tap hint points at the play button by 7.8 s and at the reset button 6 s later.
            Finish(7);
            var pier = Game.Open(PierPage());
            Engine.Run(0.6f);
            Assert.All(pier.ShipsList, s => Assert.Equal(s.EndPosition, s.transform.localPosition));
            Assert.Equal(Pier + "Pier_ReturnToFullPier", Last());
            Engine.Run(7.2f);
            Assert.Equal(pier.PlayButton.position, pier.TapHint.TargetPosition);
            Engine.Run(6f);
            Assert.Equal(pier.ResetButton.transform.position, pier.TapHint.TargetPosition);
        }

        private static OptionsProvider Options => Game.Current.AppOptions;

        private static string Last() => AudioSource.Played.Last();

        /// <summary>
        /// Reads the parts from the ship prefab the page places under Container.
        /// </summary>
        private static RewardPart Part(RewardsPage page, int index) => page.Container.GetComponentInChildren<RewardParts>().Parts[index];

        private static SimpleImagePopUp Popup(RewardsMenuPage pier) => pier.GetComponentInChildren<SimpleImagePopUp>();

        /// <summary>
        /// Drags from the part's screen point to the ship collider's centre.
        /// </summary>
        private static void DropOnShip(RewardsPage page, RewardPart part) => Game.Drag(part.transform.position + Centre, page.ShipCollider.transform.position + Centre);

        /// <summary>
        /// Sets ShipTypeIndex to the count and marks sets 0 to sets-1 finished in both saved lists;
        /// with 0, nothing is marked.
        /// </summary>
        private static void Finish(int sets)
        {
            Options.ShipTypeIndex = sets;
            for (int i = 0; i < sets; i++)
            {
                Options.SaveLettersSetValue(i, true);
                Options.SavelettersSetProgress(i, true);
            }
        }

        // a page as the scene holds it: inactive, so that it wakes with its fields wired when first navigated to
        private static T Add<T>(Component parent, bool active = true) where T : Component
        {
            // A null parent puts the object under StartScene.Prefabs. The object is named after
            // its type, so siblings of one type share a name.
            var component = Game.Object<T>(parent ?? StartScene.Prefabs.transform, typeof(T).Name);
            component.gameObject.SetActive(active);
            return component;
        }

        private static GameObject Widget(Component parent) => Add<UIWidget>(parent).gameObject;

        // the stack as the game builds it (start menu, pier, boat selection, map, activity), then the activity's rewards
        private static RewardsPage Arrive(int set, int part, bool same = false)
        {
            Game.Start();
            Finish(set);
            Options.CurrentLettersSet = set;
            Options.CurrentOpenActivity = part;
            Options.SaveShipProgress(set, part);
            // A camera with orthographic size 768.
            Game.Object<Camera>(null, "Camera").orthographicSize = 768f;
            Game.AddTextures("Images/BG/Rewards_cut_back_boat_workshop");
            // Workshop clips registered with 3f, plus ship_moving and the first pier clips that
            // the finishing tests reach.
            Game.AddClips(3f, new[] { "workshop_intro", "Workshop_1a", "Workshop_1b", "Workshop_last_a", "Workshop_almostdone_a",
                "Effects/boat_part_install", "WorkShopSameActivity" }.Select(s => Acts + s).Concat(new[] { "Sounds/other/ship_moving", Pier + "Pier_1", Pier + "Parked_1" }).ToArray());
            // Opened in the game's order, so Pages has the pier at index 1 and the map sits under
            // the activity.
            Game.Open(PierPage());
            Game.Open(Game.Page<PageBase>("BoatSelection"));
            _map = Game.Open(Game.Page<PageBase>("Map"));
            Game.Open(Game.Page<PageBase>("Activity"));
            // Set after the activity page opens and before the rewards page does.
            Options.IsSameActivity = same;

            var page = Game.Page<RewardsPage>(typeof(RewardsPage).Name);
            // Seven names, Ship0 to Ship6; the current set's name matches the Prefabs/Rewards/Ship
            // entry registered below.
            page.PrefabsPath = Enumerable.Range(0, 7).Select(i => "Ship" + i).ToList();
            page.ManipulationReporter = Add<PointerManipulationReporter>(page);
            page.Scaler = Add<Scaler>(page);
            page.HomeButton = Add<UIButtonSimpleBase>(page);
            page.HomeButton.transform.localPosition = new Vector3(-900f, 650f);
            page.Background = Add<UITexture>(page);
            page.BgTrick = Add<UITexture>(page);
            page.LeftLabelTextute = Add<UITexture>(page);
            page.Container = Widget(page);
            page.ShipContainer = Widget(page);
            page.ShipActivity = Widget(page);
            page.ShipTrick = Widget(page);
            // A 600x300 drop zone centred at (200, -100).
            page.ShipCollider = Add<BoxCollider>(page);
            page.ShipCollider.transform.localPosition = new Vector3(200f, -100f);
            page.ShipCollider.size = new Vector3(600f, 300f, 1f);
            page.PagePanel = Add<UIPanel>(page);
            page.DragHint = Add<DragHandHint>(page, false);
            page.TapHint = Add<TapHandHint>(page, false);

            // The crane prefab is just an empty widget.
            Resources.Add("Prefabs/Rewards/Crane", Widget(null));
            var parts = Add<RewardParts>(null);
            // Seven parts start 100 apart along y -550 and end 20 apart along y -100; each has a
            // 100x100 collider to grab.
            for (int i = 0; i < 7; i++)
            {
                var p = Add<RewardPart>(parts);
                p.View = p.gameObject.AddComponent<UITexture>();
                p.BoxCollider = p.gameObject.AddComponent<BoxCollider>();
                p.BoxCollider.size = new Vector3(100f, 100f, 1f);
                p.Group = Widget(parts);
                p.GroupBack = Widget(parts);
                p.StartPosition = new Vector3(-700f + 100f * i, -550f);
                p.EndPosition = new Vector3(20f * i, -100f);
                parts.Parts.Add(p);
            }
            // Only the current set's parts prefab is registered.
            Resources.Add("Prefabs/Rewards/Ship" + set, parts.gameObject);
            return Game.Open(page);
        }

        private static RewardsMenuPage PierPage()
        {
            var pier = Game.Page<RewardsMenuPage>(typeof(RewardsMenuPage).Name);
            // Seven places, one per set, each with a full-ship prefab holding a BoatWaterAnimation
            // with a widget and a water sprite. Each ship starts at x -1500 and parks at 200 times
            // its index.
            for (int i = 0; i < 7; i++)
            {
                var place = Add<ShipAnimationAndState>(pier);
                place.PathPrefab = "Prefabs/Rewards/FullShips/Ship" + i;
                place.StartPosition = new Vector3(-1500f, 0f);
                place.EndPosition = new Vector3(200f * i, 0f);
                place.SoundPier = "Pier_" + i;
                place.SoundParked = "Parked_" + i;
                pier.ShipsList.Add(place);
                var ship = Add<BoatWaterAnimation>(null);
                ship.Widget = ship.gameObject.AddComponent<UIWidget>();
                ship.Water = Add<UISprite>(ship);
                Resources.Add(place.PathPrefab, ship.gameObject);
            }
            // A cat skeleton with idle and speak animations, each given 1f.
            pier.Cat = Game.Skeleton(pier, "Cat", ("idle", 1f), ("speak", 1f));
            pier.PlayButtonAnimator = Add<Animator>(pier);
            pier.PlayButton = pier.PlayButtonAnimator.transform;
            pier.PlayButton.localPosition = new Vector3(800f, -600f);
            // A lockable reset button with a collider and a sprite; the image button switches
            // between the normal and pressed sprite names.
            pier.ResetButton = Add<UIButtonLockable>(pier);
            pier.ResetButton.gameObject.AddComponent<BoxCollider>();
            pier.ResetButtonSprite = pier.ResetButton.gameObject.AddComponent<UISprite>();
            var resetImage = pier.ResetButton.gameObject.AddComponent<UIImageButtonSimple>();
            resetImage.Target = pier.ResetButtonSprite;
            resetImage.NormalSprite = "cut_button_reset_1";
            resetImage.PressedSprite = "cut_button_reset_2";
            pier.TapHint = Add<TapHandHint>(pier, false);
            // A confirmation pop-up prefab with a lockable Yes and a plain Cancel.
            var popup = Add<SimpleImagePopUp>(null);
            popup.YesButton = Add<UIButtonLockable>(popup).gameObject;
            popup.CancelButton = Add<UIButtonSimpleBase>(popup).gameObject;
            pier.ResetPopup = popup.gameObject;
            // Pier clips registered with 2f.
            Game.AddClips(2f, Pier + "PierIntro", Pier + "PierVisit_1", Pier + "Pier_ReturnToFullPier");
            return pier;
        }
    }
}
