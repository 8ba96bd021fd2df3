/*
 * Drives the start menu through Game.Start, where keepPrefs: true relaunches while keeping saved
 * preferences. The tests check that music and baby mode persist, that external links show by time
 * since first launch and paid state, and that the next-step pop-up sits behind a child lock. Page
 * and TopPopUp cast the current page and its newest pop-up.
 */
using System;
using System.Linq;
using Assets.FenvilorLib.Unity3D.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using Assets.FenvilorLib.Unity3D.NGUI.Popup;
using letters.Scripts.Pages;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class StartMenuTests
    {
        private static StartMenuPage Page
        {
            get { return (StartMenuPage) Game.CurrentPage; }
        }

        /// <summary>
        /// This takes the last pop-up in the list, so with no pop-up open, Last() throws.
        /// </summary>
        private static SimpleImagePopUp TopPopUp
        {
            get { return (SimpleImagePopUp) Game.CurrentPage.PopUps.Last(); }
        }

        private static string TextureName(UITexture texture)
        {
            // This gives null when the texture has no mainTexture, so assertions compare names
            // without a null check.
            return texture.mainTexture == null ? null : texture.mainTexture.name;
        }

        [Fact]
        public void MusicGoesOffAndOnAndBabyModeIsToggledThroughItsPopUp()
        {
            var application = Game.Start();
            // Single fails unless exactly one source on the application plays the menu music.
            var music = application.GetComponents<AudioSource>().Single(a => a.clip != null && a.clip.name == "Sounds/BackgroundMusic/MenuSound");

            // first launch: the promo pop-up, closed by its yes button
            var promo = TopPopUp;
            Game.Click(promo.YesButton.transform);
            Engine.Run(0.5f);
            Assert.Empty(Page.PopUps);
            // Unity's bool conversion on the pop-up is false once it is destroyed, so this checks
            // the pop-up is gone, not merely removed from the list.
            Assert.False(promo);

            Game.Click(Page.MusicButton);
            Assert.False(music.isPlaying);
            Assert.Equal("Images/MainMenu/cut_music_2", TextureName(Page.MusicButtonTexture));
            // The relaunch keeps the muted state, and music must be looked up again because a new
            // application object is returned.
            application = Game.Start(keepPrefs: true);
            Assert.Equal("Images/MainMenu/cut_music_2", TextureName(Page.MusicButtonTexture));
            music = application.GetComponents<AudioSource>().Single(a => a.clip != null && a.clip.name == "Sounds/BackgroundMusic/MenuSound");
            Assert.False(music.isPlaying);

            Game.Click(Page.MusicButton);
            Assert.True(music.isPlaying);
            Assert.Equal("Images/MainMenu/cut_music_1", TextureName(Page.MusicButtonTexture));

            var babyMode = Page.BabyModeButton;
            Assert.Equal("Images/BabyMode/button_off_1", TextureName(babyMode.Texture));
            Game.Click(babyMode.Button);
            Assert.Equal("info_button_on", TopPopUp.YesButton.GetComponent<UISprite>().spriteName);
            Game.Click(TopPopUp.YesButton.transform);
            // Confirming sets the mode at once. The button texture only changes after 0.5 s, and
            // then its animation plays.
            Assert.True(application.AppOptions.IsBabyMode);
            Assert.Empty(Page.PopUps);
            Assert.Equal("Images/BabyMode/button_off_1", TextureName(babyMode.Texture));
            Engine.Run(0.5f);
            Assert.Equal("Images/BabyMode/button_on_1", TextureName(babyMode.Texture));
            Assert.True(babyMode.Animation.isPlaying);

            // cancel leaves the mode as it is; the back key closes the pop-up too
            Game.Click(babyMode.Button);
            // With baby mode on, the pop-up's yes button shows the off sprite.
            Assert.Equal("info_button_off", TopPopUp.YesButton.GetComponent<UISprite>().spriteName);
            Game.Click(TopPopUp.CancelButton.transform);
            Assert.Empty(Page.PopUps);
            Game.Click(babyMode.Button);
            Input.PressKey(KeyCode.Escape);
            // One 1/30 s frame is enough for the Escape press to close the pop-up.
            Engine.RunFrame(1f / 30f);
            Assert.Empty(Page.PopUps);
            Engine.Run(1f);
            Assert.Equal("Images/BabyMode/button_on_1", TextureName(babyMode.Texture));

            Game.Start(keepPrefs: true);
            Assert.Equal("Images/BabyMode/button_on_1", TextureName(Page.BabyModeButton.Texture));
        }

        [Fact]
        public void ExternalLinksShowAfterThreeHoursAndNextStepIsBehindTheChildLock()
        {
            // without external links every link is hidden
            var application = Game.Start();
            Assert.False(Page.RateUsButton.gameObject.activeSelf);
            Assert.False(Page.NextStepButton.gameObject.activeSelf);
            Assert.False(Page.MoreGames.activeSelf);
            Assert.False(Page.FullVersionButton.activeSelf);

            // with them, before three hours: only the full version
            Game.Start(keepPrefs: true, configure: a => a.ShowExternalLinks = true);
            Assert.False(Page.RateUsButton.gameObject.activeSelf);
            Assert.False(Page.NextStepButton.gameObject.activeSelf);
            Assert.False(Page.MoreGames.activeSelf);
            Assert.True(Page.FullVersionButton.activeSelf);

            // in the full version, its button is hidden
            Game.Start(keepPrefs: true, configure: a => { a.ShowExternalLinks = true; Store.SetPaidForTest(true); });
            Assert.False(Page.FullVersionButton.activeSelf);

            // Moving the first launch 3.1 h back crosses the three-hour threshold, and the next
            // start with kept prefs shows all links.
            application.AppOptions.FirstLaunch = DateTime.Now - TimeSpan.FromHours(3.1);
            Game.Start(keepPrefs: true, configure: a => a.ShowExternalLinks = true);
            Assert.True(Page.RateUsButton.gameObject.activeSelf);
            Assert.True(Page.NextStepButton.gameObject.activeSelf);
            Assert.True(Page.MoreGames.activeSelf);

            Game.Click(Page.RateUsButton);
            Assert.Equal(new[] { "RateThisApp" }, DeviceNativePlugin.Requests);

            Game.Click(Page.NextStepButton);
            var popUp = TopPopUp;
            var background = popUp.PopUpWidget.GetComponent<UITexture>().mainTexture;
            Assert.Equal("Images/NextStep/next_step", background.name);
            // A 1.5 click on yes sends no request and keeps the pop-up open, while 2.1 sends the
            // show-other-app request and closes it.
            Game.Click(popUp.YesButton.transform, 1.5f);
            Assert.Single(DeviceNativePlugin.Requests);
            Assert.Contains(popUp, Page.PopUps);
            Game.Click(popUp.YesButton.transform, 2.1f);
            Assert.Equal("ShowOtherApp:phonics.free", DeviceNativePlugin.Requests.Last());
            Assert.Empty(Page.PopUps);

            Game.Click(Page.NextStepButton);
            background = TopPopUp.PopUpWidget.GetComponent<UITexture>().mainTexture;
            Game.Click(TopPopUp.CancelButton.transform);
            Assert.Empty(Page.PopUps);
            // Cancelling unloads the pop-up's background texture and sends nothing new, so the
            // request count stays at 2.
            Assert.Contains(background, Resources.Unloaded);
            Assert.Equal(2, DeviceNativePlugin.Requests.Count);
        }
    }
}
