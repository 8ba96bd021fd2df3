/*
 * Checks the first and second launches, the language prefix from the current culture, and that
 * StopAllSounds cancels queued sound lines.
 */
using System.Globalization;
using System.Linq;
using letters.Scripts.Pages;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheStartMenuWithItsMusicAndCountsTheLaunch()
        {
            var application = Game.Start();

            Assert.IsType<StartMenuPage>(Game.CurrentPage);
            Assert.Contains(application.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "Sounds/BackgroundMusic/MenuSound" && a.isPlaying);
            Assert.Equal(1, application.AppOptions.LaunchCount);
            // Only the first launch shows a pop-up, and the kept-prefs relaunch shows none.
            Assert.Single(Game.CurrentPage.PopUps);
            Assert.Equal("_USA", application.PrefixLanguage);

            application = Game.Start(keepPrefs: true);

            Assert.Equal(2, application.AppOptions.LaunchCount);
            Assert.Empty(Game.CurrentPage.PopUps);
        }

        [Fact]
        public void ALanguageOtherThanAmericanEnglishHasNoPrefix()
        {
            // Setting en-GB inside configure gives an empty prefix, where the default start gives
            // "_USA".
            var application = Game.Start(configure: _ => CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-GB"));

            Assert.Equal(string.Empty, application.PrefixLanguage);
        }

        [Fact]
        public void StopAllSoundsStopsASoundsLineThatANewerOneFollowed()
        {
            var player = Game.Start().AppMediaPlayer;
            Game.AddClips(1f, "Sounds/one", "Sounds/two", "Sounds/three", "Sounds/four");

            // Each clip lasts 1 s. Stopping all sounds right after queueing both lines means
            // neither second clip plays within 3 s.
            player.PlaySoundsLine("one", "two");
            player.PlaySoundsLine("three", "four");
            player.StopAllSounds();
            Engine.Run(3f);

            Assert.DoesNotContain("Sounds/two", AudioSource.Played);
            Assert.DoesNotContain("Sounds/four", AudioSource.Played);
        }
    }
}
