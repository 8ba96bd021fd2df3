/*
 * Drives the activities map and the activities menu through the test harness: each test starts the
 * game, stores a letter set and an open activity, opens a page wired the way the scene wires it,
 * then advances simulated time and clicks buttons. The map tests read button sprites, backlights
 * and dotted-line fill amounts to check which activities are open, how the line to the current
 * activity animates, when the tap hint appears and where each button navigates. The menu test
 * checks that opening the page starts the menu music and that its button textures load, swap on
 * press and are released when another page opens.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Scripts.Pages;
using letters.Scripts.Pages.ActivitiesMap;
using letters.Scripts.Pages.ActivitiesMenu;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class ActivitiesMapTests
    {
        // the map as the scene holds it: seven buttons, six dotted lines between them, the tap hint hidden
        private static ActivitiesMapPage MapPage()
        {
            var page = Game.Page<ActivitiesMapPage>("ActivitiesMapPage");
            page.LinesController = Game.Object<DottedLineController>(page, "Lines");
            page.LinesController.Lines = new List<UISprite>();
            for (int i = 1; i <= 7; i++)
            {
                var button = Game.Object<MapButton>(page, "Activity" + i);
                // Buttons zigzag along x: button i sits at x = 200·i, with y 100 on odd i and 0 on
                // even i, so Activity1 is at (200, 100) and Activity2 at (400, 0); the hint
                // asserts compare against these positions.
                button.transform.localPosition = new Vector3(200 * i, 100 * (i % 2), 0);
                button.Sprite = button.gameObject.AddComponent<UISprite>();
                // Every button starts with its '_close' sprite, so any '_open' or '_opened' name
                // read later was set by the page.
                button.Sprite.spriteName = "activity" + i + "_close";
                button.Backlight = Game.Object<UISprite>(button, "Backlight");
                button.Button = button.gameObject.AddComponent<UIButtonSimpleBase>();
                button.TargetPage = Game.Page<PageBase>("ActivityPage" + i);
                page.ActivityMenuButtons.Add(button);
                // One line joins each pair of neighbours, so seven buttons get six lines, Line1 to
                // Line6, each starting empty so any fill read later comes from the page.
                if (i < 7)
                {
                    var line = Game.Object<UISprite>(page.LinesController, "Line" + i);
                    line.fillAmount = 0;
                    page.LinesController.Lines.Add(line);
                }
            }
            page.TapHint = Game.Object<TapHandHint>(page, "TapHint");
            page.TapHint.gameObject.SetActive(false);
            return page;
        }

        private static string[] Sprites(ActivitiesMapPage page)
        {
            // Sprite names in button order, Activity1 first, so the expected arrays index
            // activities from zero.
            return page.ActivityMenuButtons.Select(b => b.Sprite.spriteName).ToArray();
        }

        private static float[] Fills(ActivitiesMapPage page)
        {
            return page.LinesController.Lines.Select(l => l.fillAmount).ToArray();
        }

        [Fact]
        public void TheMapOpensTheActivitiesUpToTheCurrentDrawsItsLineHintsAtItAndNavigates()
        {
            var application = Game.Start();
            application.AppOptions.CurrentLettersSet = 1;
            // The stored open activity counts from zero here: with 2, the third button shows
            // '_open' and the two before it '_opened'.
            application.AppOptions.CurrentOpenActivity = 2;
            var page = Game.Open(MapPage());

            Assert.Equal(new[] { "activity1_opened", "activity2_opened", "activity3_open", "activity4_close", "activity5_close",
                "activity6_close", "activity7_close" }, Sprites(page));
            Assert.Equal(1f, page.LinesController.Lines[0].fillAmount);
            Assert.InRange(page.LinesController.Lines[1].fillAmount, 0.1f, 0.9f);
            Assert.Equal(new[] { 0f, 0f, 0f, 0f }, Fills(page).Skip(2));
            Assert.Equal("shadow", page.ActivityMenuButtons[2].Backlight.spriteName);

            // One second later the line to the current activity is full and its backlight has
            // changed from 'shadow' to 'light'.
            Engine.Run(1f);
            Assert.Equal(1f, page.LinesController.Lines[1].fillAmount);
            Assert.Equal("light", page.ActivityMenuButtons[2].Backlight.spriteName);

            // five idle seconds after the page was shown (0.5 s before the end of Open) the hand goes to the current activity
            Engine.Run(3.2f);
            // At 1 + 3.2 = 4.2 s of simulated time the hint is still hidden; the next 0.5 s brings
            // it to 4.7 s and the hand animates toward the third button.
            Assert.False(page.TapHint.gameObject.activeSelf);
            Engine.Run(0.5f);
            Assert.True(page.TapHint.IsAnimating);
            Assert.Equal(page.ActivityMenuButtons[2].transform.position, page.TapHint.TargetPosition);
            // The hand hides within 2 s and, with no input, animates again 8 s later.
            Engine.Run(2f);
            Assert.False(page.TapHint.gameObject.activeSelf);
            Engine.Run(8f);
            Assert.True(page.TapHint.IsAnimating);

            // Button 1 is a finished activity, so clicking it navigates to its page; a second
            // after leaving the map every line is back to empty.
            Game.Click(page.ActivityMenuButtons[1].Button);
            Assert.Same(page.ActivityMenuButtons[1].TargetPage, Game.CurrentPage);
            Engine.Run(1f);
            Assert.All(Fills(page), f => Assert.Equal(0f, f));
        }

        [Fact]
        public void TheFirstActivityOpensAloneAndAFinishedSetOpensAll()
        {
            var application = Game.Start();
            // With no open activity stored, the expected sprites show only the first activity
            // open, its backlight lit and no line drawn after 2 s.
            application.AppOptions.CurrentLettersSet = 3;
            var page = Game.Open(MapPage());

            Assert.Equal(new[] { "activity1_open", "activity2_close", "activity3_close", "activity4_close", "activity5_close",
                "activity6_close", "activity7_close" }, Sprites(page));
            Assert.Equal("light", page.ActivityMenuButtons[0].Backlight.spriteName);
            Engine.Run(2f);
            Assert.All(Fills(page), f => Assert.Equal(0f, f));

            // Clicking a closed activity keeps the map; 2.5 s later the hand points at the first
            // button, the only open one.
            Game.Click(page.ActivityMenuButtons[1].Button);
            Assert.Same(page, Game.CurrentPage);
            Engine.Run(2.5f);
            Assert.Equal(page.ActivityMenuButtons[0].transform.position, page.TapHint.TargetPosition);

            Game.Click(page.ActivityMenuButtons[0].Button);
            Assert.Same(page.ActivityMenuButtons[0].TargetPage, Game.CurrentPage);
            Engine.Run(1f);

            // the set finished in the activity: back on the map every activity is open, every line shown, no hint
            application.AppOptions.CurrentOpenActivity = 4;
            // Back on the map after this, every sprite ends in '_open' rather than '_opened', and
            // 1 + 4.7 = 5.7 s after returning no hint has run.
            application.AppOptions.SavelettersSetProgress(3, true);
            EntryPointBase.NavigationController.GoBack();
            Engine.Run(1f);
            Assert.All(Sprites(page), s => Assert.EndsWith("_open", s));
            Assert.All(Fills(page), f => Assert.Equal(1f, f));
            Engine.Run(4.7f);
            Assert.False(page.TapHint.IsAnimating);

            // The last activity, closed on the first visit, now navigates.
            Game.Click(page.ActivityMenuButtons[6].Button);
            Assert.Same(page.ActivityMenuButtons[6].TargetPage, Game.CurrentPage);
        }

        [Fact]
        public void TheActivitiesMenuPlaysTheMenuMusicAndItsButtonsLoadSwapAndUnloadTheirTextures()
        {
            var application = Game.Start();
            var page = Game.Page<ActivitiesMenuPage>("ActivitiesMenuPage");
            var button = Game.Object<ActivityMenuButton>(page, "ActivityButton");
            button.TextureObj = button.gameObject.AddComponent<UITexture>();
            button.Shadow = Game.Object<UITexture>(button, "Shadow");
            button.Background = Game.Object<UITexture>(button, "Background");
            button.PathNormal = "Images/ActivitiesMenu/activity1";
            button.PathPressed = "Images/ActivitiesMenu/activity1_pressed";
            button.ShadowPath = "Images/ActivitiesMenu/activity1_shadow";
            button.BackgroundPath = "Images/ActivitiesMenu/activity1_background";
            // Registers a texture under each of the four paths; the asserts compare loaded texture
            // names with these paths.
            Game.AddTextures(button.PathNormal, button.PathPressed, button.ShadowPath, button.BackgroundPath);
            // Music is stopped and the played list cleared, so the single expected entry is what
            // opening the menu page starts.
            application.AppMediaPlayer.StopBackgroundMusic();
            AudioSource.Played.Clear();

            Game.Open(page);

            Assert.Equal(new[] { "Sounds/BackgroundMusic/MenuSound" }, AudioSource.Played);
            Assert.Equal(button.PathNormal, button.TextureObj.mainTexture.name);
            Assert.Equal(button.ShadowPath, button.Shadow.mainTexture.name);
            Assert.Equal(button.BackgroundPath, button.Background.mainTexture.name);

            // Pressing swaps the button texture to the pressed image; releasing restores the
            // normal one.
            button.SendMessage("OnPress", true);
            Assert.Equal(button.PathPressed, button.TextureObj.mainTexture.name);
            button.SendMessage("OnPress", false);
            Assert.Equal(button.PathNormal, button.TextureObj.mainTexture.name);

            // Opening another page releases all three textures of the button, so each reads back
            // as null.
            Game.Open(Game.Page<PageBase>("ActivityPage"));
            Assert.Null(button.TextureObj.mainTexture);
            Assert.Null(button.Shadow.mainTexture);
            Assert.Null(button.Background.mainTexture);
        }
    }
}
