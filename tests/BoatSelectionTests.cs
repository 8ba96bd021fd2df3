/*
 * Checks the boat selection page and the two pages reached from it. The page is wired as in the
 * scene with four ship prefabs; on opening it lays ships into a scrolling strip, and the tests
 * read lock state, textures, strip offset and the current page after drags and clicks. Which ships
 * are open follows the stored assembled letter sets: in these tests ship 0 is open from the start,
 * ship n opens once set n-1 is assembled, and ships from the third on also need the full version
 * bought from the store. The last test covers the more-games page, which must add its list only
 * once.
 */
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.MoreGames;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.NGUI.Strip;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Strip;
using letters.Example;
using letters.Scripts.Pages;
using letters.Scripts.Pages.BoatSelectionMenu;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class BoatSelectionTests
    {
        /// <summary>
        /// Four prefabs are built, and the first test expects exactly four strip items, one per
        /// prefab.
        /// </summary>
        private const int ShipsCount = 4;

        // the page as the scene wires it
        private static BoatSelectionPage BuildPage()
        {
            var page = Game.Page<BoatSelectionPage>("BoatSelectionPage");
            page.NavigatePage = Game.Page<PageBase>("ActivitiesMapPage");
            page.BabyModeNavigatePage = Game.Page<PageBase>("BabyModePage");
            var fullVersion = Game.Page<GetFullVersionPage>("GetFullVersionPage");
            fullVersion.GetFullVersionButton = Game.Object<UIButtonLockable>(fullVersion, "GetFullVersionButton");
            fullVersion.GoBackButton = Game.Object<UIButtonSimpleBase>(fullVersion, "GoBackButton");
            page.GetFullVersionPage = fullVersion;
            page.Background = Game.Object<UITexture>(page, "Background");
            page.Background.gameObject.AddComponent<Scaler>();
            page.StripManager = Game.Object<StripManager>(page, "StripManager");
            page.StripManager.Strip = new GameObject("Strip");
            page.StripManager.Strip.transform.SetParent(page.StripManager.transform, false);
            page.TapHint = Game.Object<TapHandHint>(page, "TapHint");
            page.TapHint.gameObject.SetActive(false);
            for (var i = 0; i < ShipsCount; i++)
            {
                // Ships are created under the shared prefabs root, not under the page; the ships
                // the tests read come from the strip's items, whose parent the first test checks
                // is the strip.
                var ship = Game.Object<Ship>(StartScene.Prefabs.transform, "Ship" + i);
                ship.Texture = Game.Object<UITexture>(ship, "Texture");
                ship.Lock = Game.Object<UITexture>(ship, "Lock");
                // Lock icons start hidden; only a full-version lock is expected to show one.
                ship.Lock.gameObject.SetActive(false);
                ship.Button = ship.gameObject.AddComponent<UIButtonSimpleBase>();
                ship.Animator = ship.gameObject.AddComponent<Animator>();
                ship.gameObject.AddComponent<StripItem>();
                page.Prefabs.Add(ship);
                // Each lock texture is named after the Ship.Set value of the index cast here; the
                // second test expects 'DEF_lock' for index 1 and 'GHIJ_lock' for index 2.
                Game.AddTextures("Images/BoatSelectionMenu/" + (Ship.Set) i + "_lock");
            }
            // A shared material that open ships' textures are expected to use, checked by
            // reference in the second test.
            Game.Current.WhiteShader = new Material();
            return page;
        }

        private static Ship[] Ships(BoatSelectionPage page)
        {
            // Read again after each return to the page, since leaving it destroys the ship objects
            // read before.
            return page.StripManager.Items.Select(item => item.GetComponent<Ship>()).ToArray();
        }

        private static string TextureName(Ship ship)
        {
            // Gives null instead of throwing when a ship has no texture.
            return ship.Texture.mainTexture == null ? null : ship.Texture.mainTexture.name;
        }

        [Fact]
        public void ShipsAreLaidOutInTheStripAndAnOpenShipLeadsToItsLetters()
        {
            var application = Game.Start();
            // With set 0 assembled and ship 1 chosen, ship 1 pulses and the strip is shifted by
            // minus its x, so it sits at the strip origin to three decimals.
            application.AppOptions.SaveLettersSetValue(0, true);
            application.AppOptions.ShipTypeIndex = 1;
            var page = Game.Open(BuildPage());

            var ships = Ships(page);
            Assert.Equal(ShipsCount, ships.Length);
            Assert.All(ships, ship => Assert.Same(page.StripManager.Strip.transform, ship.transform.parent));
            Assert.True(ships[1].transform.localPosition.x > ships[0].transform.localPosition.x);
            Assert.True(ships[1].Animator.GetBool("Pulse"));
            Assert.Equal(-ships[1].transform.localPosition.x, page.StripManager.Strip.transform.localPosition.x, 3);

            // dragging the strip scrolls it
            var x = page.StripManager.Strip.transform.localPosition.x;
            // A 100-pixel drag to the left moves the strip 100 units left, so here one screen
            // pixel is one strip unit.
            Game.Drag(new Vector2(1200, 700), new Vector2(1100, 700));
            Assert.Equal(x - 100, page.StripManager.Strip.transform.localPosition.x, 3);

            // Choosing the open ship stores its index as the current letter set, navigates, and
            // destroys every ship; Assert.False on a Unity object passes once Unity reports it
            // destroyed.
            Game.Click(ships[1].Button);
            Assert.Same(page.NavigatePage, Game.CurrentPage);
            Assert.Equal(1, application.AppOptions.CurrentLettersSet);
            Assert.All(ships, ship => Assert.False(ship));
            Assert.Empty(page.StripManager.Items);
        }

        [Fact]
        public void ShipsPastTheSecondWaitForTheFullVersionAndTheRestForAssembly()
        {
            var application = Game.Start();
            // With nothing assembled only ship 0 is open; ship 1 is locked for assembly with its
            // icon hidden but its '_lock' texture shown, while ship 2 waits for the full version
            // with its icon shown.
            var page = Game.Open(BuildPage());
            var ships = Ships(page);

            Assert.Same(application.WhiteShader, ships[0].Texture.material);
            Assert.False(ships[0].Locked);
            Assert.True(ships[1].Locked);
            Assert.False(ships[1].Lock.gameObject.activeSelf);
            Assert.Equal("Images/BoatSelectionMenu/DEF_lock", TextureName(ships[1]));
            Assert.True(ships[2].FullVersionLocked);
            Assert.True(ships[2].Lock.gameObject.activeSelf);
            Assert.Equal("Images/BoatSelectionMenu/GHIJ_lock", TextureName(ships[2]));

            // a ship locked for assembly: back to the current ship, the hand taps it, the strip holds still meanwhile
            Game.Drag(new Vector2(1200, 700), new Vector2(1000, 700));
            // The 200-pixel drag before this click makes the snap back visible: half a second
            // later the strip is at x 0 again, centring ship 0, and the hint taps it.
            Game.Click(ships[1].Button);
            Engine.Run(0.5f);
            Assert.Equal(0f, page.StripManager.Strip.transform.localPosition.x, 3);
            Assert.True(page.TapHint.IsAnimating);
            Assert.Equal(ships[0].transform.position, page.TapHint.TargetPosition);
            // A drag while the hint runs leaves the strip at 0 and the page in place; 3 s later
            // dragging is enabled again.
            Game.Drag(new Vector2(1200, 700), new Vector2(1000, 700));
            Assert.Equal(0f, page.StripManager.Strip.transform.localPosition.x, 3);
            Assert.Same(page, Game.CurrentPage);
            Engine.Run(3f);
            Assert.True(page.StripManager.IsManipulationsEnabled);

            // the second ship opens once the first is assembled; in baby mode it leads to the baby-mode page
            application.AppOptions.SaveLettersSetValue(0, true);
            // Set 0 assembled while away opens ship 1 and keeps ship 2 locked; the page is left
            // and re-entered so its ships are rebuilt, and with baby mode on ship 1 leads to the
            // baby-mode page instead of the map.
            application.AppOptions.IsBabyMode = true;
            Game.Open(page.NavigatePage);
            EntryPointBase.NavigationController.GoBack();
            Engine.Run(1f);
            ships = Ships(page);
            Assert.False(ships[1].Locked);
            Assert.True(ships[2].Locked);
            Game.Click(ships[1].Button);
            Assert.Same(page.BabyModeNavigatePage, Game.CurrentPage);
        }

        [Fact]
        public void TheFullVersionPageBuysFromTheStoreAndGoesBack()
        {
            var application = Game.Start();
            // With sets 0 and 1 assembled, ship 2's only lock is the full version, so clicking it
            // opens the purchase page within a second.
            application.AppOptions.SaveLettersSetValue(0, true);
            application.AppOptions.SaveLettersSetValue(1, true);
            var page = Game.Open(BuildPage());
            var fullVersion = (GetFullVersionPage) page.GetFullVersionPage;
            // Later counts are compared with the count read here, not with zero.
            var purchases = Store.PurchaseRequests;

            Game.Click(Ships(page)[2].Button);
            Engine.Run(1f);
            Assert.Same(fullVersion, Game.CurrentPage);

            // the store answers unpaid: nothing changes
            Game.Click(fullVersion.GetFullVersionButton);
            // The click sends one purchase request; with the store answering unpaid the purchase
            // page stays, and its back button returns to ships where ship 2 still waits for the
            // full version.
            Engine.Run(1f);
            Assert.Equal(purchases + 1, Store.PurchaseRequests);
            Assert.Same(fullVersion, Game.CurrentPage);
            Game.Click(fullVersion.GoBackButton);
            Engine.Run(1f);
            Assert.Same(page, Game.CurrentPage);
            Assert.True(Ships(page)[2].FullVersionLocked);

            // paid: buying returns to the ships, now open
            Game.Click(Ships(page)[3].Button);
            Engine.Run(1f);
            // The purchase page was opened from ship 3 this time, yet buying returns to the ship
            // page with ship 2 fully open and ship 3 still locked, as set 2 is not assembled.
            Store.SetPaidForTest(true);
            Game.Click(fullVersion.GetFullVersionButton);
            Engine.Run(1f);
            Assert.Same(page, Game.CurrentPage);
            var ships = Ships(page);
            Assert.False(ships[2].FullVersionLocked);
            Assert.False(ships[2].Locked);
            Assert.True(ships[3].Locked);
        }

        [Fact]
        public void MoreGamesPageAddsTheCrossPromotionOnceAndRepositionsItsList()
        {
            var application = Game.Start();
            // The list object the more-games page is expected to add into itself, and only once.
            application.MoreGamesPrefab = Game.Object<UIMoreGames>(StartScene.Prefabs.transform, "MoreGames").gameObject;
            var page = Game.Open(Game.Page<MoreGamesPage>("MoreGamesPage"));

            var moreGames = page.GetComponentsInChildren<UIMoreGames>();
            Assert.Single(moreGames);
            Assert.True(moreGames[0].IsInitialized);
            // Counting from here, ten frames of 1/30 s add exactly ten repositions, one per frame.
            var repositions = moreGames[0].ItemsList.Repositions;
            for (var i = 0; i < 10; i++)
            {
                Engine.RunFrame(1f / 30f);
            }
            Assert.Equal(repositions + 10, moreGames[0].ItemsList.Repositions);

            // Leaving and reopening the page must not add a second list.
            EntryPointBase.NavigationController.GoBack();
            Engine.Run(1f);
            Game.Open(page);
            Assert.Single(page.GetComponentsInChildren<UIMoreGames>());
        }
    }
}
