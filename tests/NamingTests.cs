/*
 * Tests the naming activity. Build wires the preloader (water frames, boat, cat eyes atlas) and an
 * initially hidden activity panel (bubbles, fishes, big and small letter buttons, arrows, progress
 * bar, tap hint) and registers the textures and clips. Arrive navigates and runs past the
 * preloader, Press presses an arrow, and Step presses one and reads back the letters shown and the
 * name played through Shown. The tests assert the dive animation, letter order with wrap-around in
 * both directions, the clips played on taps, tap hint timing, the saved NamingProgress and when
 * the rewards page opens.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Example;
using letters.Scripts.Pages;
using letters.Scripts.Pages.Naming;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class NamingTests
    {
        private const string Sounds = "Sounds/";
        /// <summary>
        /// Prefix of the letter name clips; Shown strips it to report the name.
        /// </summary>
        private const string Name = Sounds + "BigLetters/";
        /// <summary>
        /// Eight water frames, 1 to 8, which the first test expects the preloader to cycle through.
        /// </summary>
        private const string Water = "Images/Bg/NamingPreloadWater/activity_1_water_";

        // The page as the scene holds it, on a letter set; its textures, atlases and clips in Resources.
        private static NamingPage Build(int set = 0, int progress = 0, bool setFinished = false)
        {
            Game.Start();
            var options = Game.Current.AppOptions;
            options.NamingProgress = progress;
            options.SavelettersSetProgress(set, setFinished);
            var page = Game.Activity<NamingPage>(set);
            var preloader = page.NamingPreloader = Game.Object<NamingPreloader>(page, "NamingPreloader");
            var panel = (preloader.PreloaderPanel = Game.Child(preloader, "PreloaderPanel")).transform;
            // Hidden until navigation; the first test shows it active on every frame of the dive.
            panel.gameObject.SetActive(false);
            preloader.Background = Game.Object<UITexture>(panel, "Background");
            preloader.Water = Game.Object<UITexture>(panel, "Water");
            preloader.Boat = Game.Object<UITexture>(panel, "Boat");
            preloader.CatEyes = Game.Object<UISprite>(preloader.Boat, "CatEyes");
            var eyes = Game.Object<UIAtlas>(StartScene.Prefabs.transform, "NamingBoatAtlas");
            eyes.spriteList.AddRange(new[] { 1, 2 }.Select(i => new UISpriteData { name = "cut_activity_1_cat_eyes_" + i }));
            // The cat eyes sprites 1 and 2 are registered at this Resources path.
            Resources.Add("Images/Naming/Boat/NamingBoatAtlas", eyes.gameObject);

            var activity = (page.ActivityPanel = Game.Child(page, "ActivityPanel")).transform;
            // The activity panel starts hidden and appears once the preloader is done, which ends
            // the sampling loop in the first test.
            activity.gameObject.SetActive(false);
            page.BackgroundContainer = Game.Child(activity, "BackgroundContainer");
            page.Underwater = Game.Object<UITexture>(page.BackgroundContainer.transform, "Underwater");
            page.BubbleContainer = Game.Child(activity, "BubbleContainer");
            var fishes = Game.Object<FishController>(activity, "Fishes");
            fishes.Fishes = Enumerable.Range(1, 2).Select(i => Game.Object<UITexture>(fishes, "Fish" + i).gameObject).ToList();
            var letters = page.LettersController = Game.Object<LettersController>(activity, "Letters");
            // Each label sits on the same object as its button, so a click on the button reaches
            // the label's object.
            letters.BigLetter = (letters.BigLetterButton = Game.Object<UIButtonSimpleBase>(letters, "Big")).gameObject.AddComponent<UILabel>();
            letters.SmallLetter = (letters.SmallLetterButton = Game.Object<UIButtonSimpleBase>(letters, "Small")).gameObject.AddComponent<UILabel>();
            page.NextButton = Game.Object<BoxCollider>(activity, "NextButton");
            // Placed at x = 900; the tap hint is expected to target this position on arrival.
            page.NextButton.transform.localPosition = new Vector3(900, 0, 0);
            page.PrevButton = Game.Object<BoxCollider>(activity, "PrevButton");
            page.HomeButton = Game.Child(page, "HomeButton");
            page.ProgressBar = Game.ProgressBar(page);
            page.TapHint = Game.Object<TapHandHint>(page, "TapHint");
            page.TapHint.gameObject.SetActive(false);

            Game.AddTextures(Enumerable.Range(1, 8).Select(i => Water + i).Append("Images/BG/activity_1_dont_scale").ToArray());
            // All clips last 0.5 s; names exist only for a, b, c, w, y and z_USA, the letters the
            // tests reach.
            Game.AddClips(0.5f, "Acts/Naming/sub_diving Acts/Naming/letter_touch alphabet/upper alphabet/lower BackgroundEffects/underwater_ambience"
                .Split(' ').Select(c => Sounds + c).Concat("a b c w y z_USA".Split(' ').Select(c => Name + c)).ToArray());
            return page;
        }

        // A press and release on an arrow as NGUI delivers it: the press only where its collider takes it.
        private static void Press(BoxCollider arrow)
        {
            // Unlike Game.Click, no OnClick is sent, and the press is skipped for a disabled or
            // hidden arrow, yet one frame is still run.
            if (arrow.enabled && arrow.gameObject.activeInHierarchy)
            {
                arrow.SendMessage("OnPress", true);
                Engine.Run(0.1f);
                arrow.SendMessage("OnPress", false);
            }
            Engine.RunFrame(1f / 30f);
        }

        // Navigates to the page as the activities map does and runs until the preloader is done and the first letter has come in.
        private static NamingPage Arrive(NamingPage page)
        {
            EntryPointBase.NavigationController.NavitageTo(page);
            // Long enough for the preloader to finish and the first letter to arrive.
            Engine.Run(5.5f);
            return page;
        }

        private static float[] Filled(NamingPage page)
        {
            return page.ProgressBar.GetComponentsInChildren<UISprite>().Select(s => s.fillAmount).ToArray();
        }

        // The letters shown and the last name played
        private static string Shown(NamingPage page)
        {
            var letters = page.LettersController;
            // For example, "Aa a" is the big label, the small label and the last name played; for
            // z the name is "z_USA".
            return letters.BigLetter.text + letters.SmallLetter.text + " " + AudioSource.Played.Last(p => p.StartsWith(Name)).Substring(Name.Length);
        }

        // Presses an arrow and runs until the next letter has come in and the progress bar has filled.
        private static string Step(NamingPage page, BoxCollider arrow)
        {
            Press(arrow);
            // Long enough for the next letter to slide in and its progress item to fill.
            Engine.Run(2.6f);
            return Shown(page);
        }

        [Fact]
        public void DiveThenEachLetterThenTheRewards()
        {
            var page = Build();
            var preloader = page.NamingPreloader;
            EntryPointBase.NavigationController.NavitageTo(page);
            var water = new List<string>();
            // Samples up to 150 frames (5 s), pairing the panel's active state with the water
            // frame, until the activity panel appears.
            for (int i = 0; i < 150 && !page.ActivityPanel.activeSelf; i++)
            {
                water.Add(preloader.PreloaderPanel.activeSelf + preloader.Water.mainTexture.name);
                Engine.RunFrame(1f / 30f);
            }

            // Every sample has the panel active, and the frames appear in order 1 to 8.
            Assert.Equal(Enumerable.Range(1, 8).Select(i => "True" + Water + i), water.Distinct());
            Assert.Equal(new Vector3(0, -530, 0), preloader.Boat.transform.localPosition);
            Assert.Contains(Sounds + "Acts/Naming/sub_diving", AudioSource.Played);
            Assert.False(preloader.PreloaderPanel.activeSelf);
            Assert.Equal("Images/BG/activity_1_dont_scale", page.Underwater.mainTexture.name);
            Assert.Contains(Game.Current.GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == Sounds + "BackgroundEffects/underwater_ambience");
            Assert.Equal(10, page.BubbleContainer.transform.childCount);
            Assert.Single(page.ActivityPanel.GetComponentInChildren<FishController>().Fishes, f => f.activeSelf);
            // No item is filled until the first letter arrives.
            Assert.Equal(new[] { 0f, 0f, 0f }, Filled(page));
            Assert.True(page.HomeButton.activeSelf && page.NextButton.gameObject.activeSelf && page.PrevButton.gameObject.activeSelf);

            Engine.Run(2.6f);
            Assert.Equal("Aa a", Shown(page));
            Assert.Equal(new[] { 1f, 0f, 0f }, Filled(page));
            Assert.Equal("Bb b", Step(page, page.NextButton));
            Assert.Equal("Cc c", Step(page, page.NextButton));
            // Reaching c saves 2 and fills all three items; the background offset has moved to
            // 0.6.
            Assert.Equal(2, Game.Current.AppOptions.NamingProgress);
            Assert.Equal(new[] { 1f, 1f, 1f }, Filled(page));
            Assert.Equal(0.6f, page.Underwater.uvRect.x, 3);

            Press(page.NextButton);
            // Next on the last letter saves 3 at once; rewards opens between 0.5 s and 1.5 s
            // later.
            Assert.Equal(3, Game.Current.AppOptions.NamingProgress);
            Engine.Run(0.5f);
            Assert.Same(page, Game.CurrentPage);
            Engine.Run(1f);
            Assert.Same(page.RewardsPage, Game.CurrentPage);
        }

        [Fact]
        public void ArrowsWrapClickedLettersAreNamedIdleHintPointsAtNext()
        {
            var page = Arrive(Build());
            var letters = page.LettersController;
            // On arrival the tap hint animates toward the Next arrow.
            Assert.True(page.TapHint.IsAnimating);
            Assert.Equal(page.NextButton.transform.position, page.TapHint.TargetPosition);

            // Prev hides the hint and slides the letters out to the right, then in from the left;
            // the tap and the Next press made during the slide leave the result at c, wrapped back
            // from a, with no upper clip.
            Press(page.PrevButton);
            Assert.False(page.TapHint.gameObject.activeSelf);
            Engine.Run(0.5f);
            Assert.True(letters.transform.localPosition.x > 0);
            Game.Click(letters.BigLetterButton);
            Press(page.NextButton);
            Engine.Run(0.8f);
            Assert.True(letters.transform.localPosition.x < 0);
            Engine.Run(1f);
            Assert.Equal("Cc c", Shown(page));
            Assert.Equal(0f, page.Underwater.uvRect.x, 3);
            Assert.DoesNotContain(Sounds + "alphabet/upper", AudioSource.Played);

            AudioSource.Played.Clear();
            // A tap grows the big letter above 1.1 within 0.25 s and plays upper then
            // letter_touch; bubble clips are filtered out. The letter is back to scale 1 by 0.75
            // s.
            Game.Click(letters.BigLetterButton);
            Engine.Run(0.25f);
            Assert.True(letters.BigLetterButton.transform.localScale.x > 1.1f);
            Assert.Equal(new[] { Sounds + "alphabet/upper", Sounds + "Acts/Naming/letter_touch" }, AudioSource.Played.Where(p => !p.Contains("bubble")));
            Engine.Run(0.5f);
            Assert.Equal(Vector3.one, letters.BigLetterButton.transform.localScale);
            Assert.Equal("Cc c", Shown(page));
            Game.Click(letters.SmallLetterButton);
            Assert.Contains(Sounds + "alphabet/lower", AudioSource.Played);

            // The idle hint is still off 6 s after the last tap and back on by 7.5 s.
            Engine.Run(6f);
            Assert.False(page.TapHint.IsAnimating);
            Engine.Run(1.5f);
            Assert.True(page.TapHint.IsAnimating);

            // A press held for 2.6 s still moves one letter, wrapping from c to a.
            page.NextButton.SendMessage("OnPress", true);
            Engine.Run(2.6f);
            page.NextButton.SendMessage("OnPress", false);
            Engine.Run(2.6f);
            Assert.Equal("Aa a", Shown(page));
        }

        [Fact]
        public void ALetterTappedBeforeItFirstSlidesInIsTakenAndTheLettersStillCome()
        {
            var page = Build();
            // The panel is shown early, so the letter can be tapped 0.5 s in, before it first
            // slides in; it plays letter_touch and "a" still arrives.
            page.ActivityPanel.SetActive(true);
            EntryPointBase.NavigationController.NavitageTo(page);
            Engine.Run(0.5f);
            Game.Click(page.LettersController.BigLetterButton);
            Assert.Contains(Sounds + "Acts/Naming/letter_touch", AudioSource.Played);
            Engine.Run(7.6f);
            Assert.Equal("Aa a", Shown(page));
        }

        [Fact]
        public void ProgressResumesAndResetsAndAFinishedSetHasNone()
        {
            // Set 6 with two rounds saved resumes on y with three of its four items filled; z then
            // completes the set, saving 4.
            var page = Arrive(Build(6, 2));
            Assert.Equal("Yy y", Shown(page));
            Assert.Equal(new[] { 1f, 1f, 1f, 0f }, Filled(page));
            Assert.Equal("Zz z_USA", Step(page, page.NextButton));
            Press(page.NextButton);
            Engine.Run(1.5f);
            Assert.Same(page.RewardsPage, Game.CurrentPage);
            Assert.Equal(4, Game.Current.AppOptions.NamingProgress);

            // Arriving again after rewards resets progress to 0 and starts over at w.
            Arrive(page);
            Assert.Equal("Ww w", Shown(page));
            Assert.Equal(0, Game.Current.AppOptions.NamingProgress);

            // A finished set has no bar and no items; Next cycles b, c, a without opening rewards,
            // and progress stays at 1.
            page = Arrive(Build(0, 1, setFinished: true));
            Assert.False(page.ProgressBar.gameObject.activeSelf);
            Assert.Equal(0, page.ProgressBar.transform.childCount);
            Assert.Equal("Bb b,Cc c,Aa a", string.Join(",", "bca".Select(c => Step(page, page.NextButton))));
            Assert.Same(page, Game.CurrentPage);
            Assert.Equal(1, Game.Current.AppOptions.NamingProgress);
        }
    }
}
