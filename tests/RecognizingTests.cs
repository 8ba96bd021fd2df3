/*
 * Drives the letter-recognizing fishing page through whole rounds by stepping game time with
 * Engine. Build wires the page's scene objects and must run before Game.Open. OpenUnderwater waits
 * for the boat preloader to give way to the underwater Act container. Catch steps frames until a
 * fish with a wanted label reaches the hook, then taps the catch button. Clips are registered up
 * front and counted from AudioSource.Played, which OpenUnderwater clears so counts start
 * underwater. The tests cover finishing a set, a wrong catch with idle repeats, and baby mode on a
 * finished set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Scripts;
using letters.Scripts.Pages;
using letters.Scripts.Pages.Recognizing;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class RecognizingTests
    {
        /// <summary>The page as the scene holds it: sea and boat; underwater the hook, six fishes, the prizes.</summary>
        private static RecognizingPage Build(int lettersSet)
        {
            // Game.Activity creates the page for the given letters set; every field the page uses
            // is assigned below, and Build only wires the page without opening it.
            var page = Game.Activity<RecognizingPage>(lettersSet);
            page.Background = Game.Object<UITexture>(page, "Background");
            page.Preloader = Game.Object<RecognizingPreloader>(page, "Preloader");
            page.Preloader.Background = Game.Object<UITexture>(page.Preloader, "Sea");
            page.Preloader.Boat = Game.Child(page.Preloader, "Boat").transform;
            page.BoatShift = page.Preloader.gameObject.AddComponent<BoatShift>();
            page.ContainerBubble = Game.Child(page, "Bubbles");
            page.Act = Game.Child(page, "Act");
            // FishesFactory receives this collider as HookCollider below, so the factory's fishes
            // are tested against this 40x100 box.
            var hook = Game.Object<BoxCollider>(page.Act.transform, "Hook");
            hook.size = new Vector3(40, 100, 1);
            page.Hook = hook.gameObject;
            var factory = page.FishesFactory = Game.Object<FishesFactory>(hook.transform.parent, "Fishes");
            factory.HookCollider = hook;
            factory.Fishes = new List<Fish>();
            // Six fishes are pooled inactive and Catch only considers active ones; each gets a
            // 200-wide texture and a 200x100 collider.
            for (var i = 0; i < 6; i++)
            {
                var fish = Game.Object<Fish>(factory, "Fish" + i);
                fish.gameObject.AddComponent<UITexture>().width = 200;
                fish.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 100, 1);
                fish.Label = Game.Object<UILabel>(fish, "Label");
                fish.Skeleton = Game.Skeleton(fish, "Skeleton");
                fish.gameObject.SetActive(false);
                factory.Fishes.Add(fish);
            }
            // The first fish's texture also serves as the factory's FishBg.
            factory.FishBg = factory.Fishes[0].GetComponent<UITexture>();
            var statistic = (page.ContainerStatistic = Game.Child(page.Act.transform, "Statistic")).transform;
            // Three prize textures; Greens counts how many of them show the green fish.
            for (var i = 0; i < 3; i++)
            {
                page.FishesPrize.Add(Game.Object<UITexture>(statistic, "Prize" + i));
            }
            page.LabelName = Game.Object<UILabel>(statistic, "Letter");
            page.ProgressBar = Game.ProgressBar(statistic);
            page.ContainerButtonCatch = Game.Child(page.Act.transform, "CatchContainer");
            page.CatchButton = Game.Object<UIButtonSimpleBase>(page.ContainerButtonCatch.transform, "CatchButton");
            page.TapHint = Game.Object<TapHandHint>(page, "TapHint");
            page.GameField = Game.Object<UIButtonSimpleBase>(page, "GameField");
            // Registers the backgrounds and the gray and green fish textures the page looks up by
            // name.
            Game.AddTextures("Images/BG/sea", "Images/BG/activity_3_back", "Images/Recognizing/fish_cartoon_gray", "Images/Recognizing/fish_cartoon_green");
            return page;
        }

        /// <summary>Waits for a fitting fish at the hook, presses the catch button, runs on.</summary>
        private static Fish Catch(RecognizingPage page, Func<string, bool> fits, float seconds = 6f)
        {
            Fish fish = null;
            // Steps 1/30 s frames, at most 900 of them (30 seconds of game time). It stops at the
            // first active fish whose label passes fits and whose local x is within 30 of 70, that
            // is strictly between 40 and 100. A null label reaches fits as an empty string.
            for (var i = 0; i < 900 && fish == null; i++)
            {
                Engine.RunFrame(1f / 30f);
                fish = page.FishesFactory.Fishes.FirstOrDefault(f => f.gameObject.activeSelf && fits(f.Label.text ?? "") && Mathf.Abs(f.transform.localPosition.x - 70) < 30);
            }
            // Fails the test if no fitting fish came within the 30 seconds.
            Assert.NotNull(fish);
            // A press and a release make one tap, then the game runs for seconds (6 by default) so
            // the catch plays out before the caller asserts.
            page.CatchButton.SendMessage("OnPress", true);
            page.CatchButton.SendMessage("OnPress", false);
            Engine.Run(seconds);
            return fish;
        }

        private static RecognizingPage OpenUnderwater(int lettersSet)
        {
            var page = Game.Open(Build(lettersSet));
            // Up to 300 frames of 1/30 s, 10 seconds, for Act to become active.
            for (var i = 0; i < 300 && !page.Act.activeSelf; i++)
            {
                Engine.RunFrame(1f / 30f);
            }
            // Clearing here means Count and the order checks see only the clips played underwater.
            AudioSource.Played.Clear();
            return page;
        }

        private static int Greens(RecognizingPage page)
        {
            // A prize counts only when it is enabled and its texture name ends in green.
            return page.FishesPrize.Count(p => p.enabled && p.mainTexture.name.EndsWith("green"));
        }

        private const string Acts = "Acts/Recognizing/";

        private static int Count(string clip)
        {
            // Compares the whole Sounds/ path exactly, so clips that share a prefix are counted
            // apart.
            return AudioSource.Played.Count(c => c == "Sounds/" + clip);
        }

        private static void Clips(params string[] names)
        {
            // Registers each name under the Sounds/ prefix, the same prefix Count adds.
            Game.AddClips(1f, names.Select(n => "Sounds/" + n).ToArray());
        }

        [Fact]
        public void TheSetsLettersAreEachCaughtThreeTimesThenTheRewardsPageOpens()
        {
            Game.Start();
            Clips(Acts + "Catches/catch_b", "More/more_2");
            var page = Game.Open(Build(0));

            Assert.Equal("Images/BG/sea", page.Preloader.Background.mainTexture.name);
            // At 3.5 s the boat is still shown and Act hidden. By 4.5 s the page is underwater
            // with 20 bubbles, three gray prizes, three empty progress segments and the letter a.
            Engine.Run(3.5f);
            Assert.True(page.Preloader.Boat.gameObject.activeSelf && !page.Act.activeSelf && !page.CatchButton.gameObject.activeSelf);
            Engine.Run(1f);
            Assert.True(page.Act.activeSelf && page.CatchButton.gameObject.activeSelf && !page.Preloader.Boat.gameObject.activeSelf);
            Assert.Equal(20, page.ContainerBubble.transform.childCount);
            Assert.All(page.FishesPrize, p => Assert.True(p.enabled && p.mainTexture.name.EndsWith("gray")));
            Assert.Equal(new[] { 0f, 0f, 0f }, page.ProgressBar.GetComponentsInChildren<UISprite>().Select(s => s.fillAmount));
            Assert.Equal("a", page.LabelName.text);

            // Each letter takes three catches. Greens goes 1, 2, then 0, because the third catch
            // moves on to the next letter and the prizes turn gray again.
            foreach (var letter in new[] { "a", "b", "c" })
            {
                for (var i = 1; i <= 3; i++)
                {
                    Assert.Equal(letter, page.LabelName.text);
                    Catch(page, l => l == letter);
                    Assert.Equal(i % 3, Greens(page));
                }
                // Saved progress counts finished letters: 1 after a, 2 after b, and back to 0 once
                // c, the set's last, is done.
                Assert.Equal(letter == "c" ? 0 : letter[0] - 'a' + 1, Game.Current.AppOptions.RecognizingProgress);
            }

            // Finishing the set opens the rewards page; more_2 played three times, once for each
            // letter.
            Assert.Same(page.RewardsPage, Game.CurrentPage);
            Assert.Equal(3, Count("More/more_2"));
            Assert.NotEqual(0, Count(Acts + "Catches/catch_b"));
        }

        [Fact]
        public void AnotherLetterIsShakenOffAndTheTaskRepeatsWhenIdleOrOnTheGameField()
        {
            Game.Start();
            // Progress 3 on set 6 starts at the letter z, so the bar shows three full segments and
            // one empty one.
            Game.Current.AppOptions.RecognizingProgress = 3;
            Clips(Acts + "fishing_1", Acts + "Catches/catch_z_USA", "TryAgains/try_again_z_USA", Acts + "fish_drop_in_water");
            // Wrong-catch clips for a to y, every letter but z, so whichever wrong fish is caught
            // has a clip.
            Clips("abcdefghijklmnopqrstuvwxy".Select(c => "Wrongs/wrong_" + c).ToArray());
            var page = OpenUnderwater(6);

            Assert.Equal("z", page.LabelName.text);
            Assert.Equal(new[] { 1f, 1f, 1f, 0f }, page.ProgressBar.GetComponentsInChildren<UISprite>().Select(s => s.fillAmount));

            // After 3 s a tap on the game field plays fishing_1 once. After another 4.5 s a second
            // tap plays it again, and the tap hint is animating.
            Engine.Run(3f);
            Game.Click(page.GameField);
            Assert.Equal(1, Count(Acts + "fishing_1"));
            Engine.Run(4.5f);
            Game.Click(page.GameField);
            Assert.Equal(2, Count(Acts + "fishing_1"));
            Assert.True(page.TapHint.IsAnimating);
            // The catch_z_USA prompt has played once 2.1 s later and twice 0.4 s after that.
            Engine.Run(2.1f);
            Assert.Equal(1, Count(Acts + "Catches/catch_z_USA"));
            Engine.Run(0.4f);
            Assert.Equal(2, Count(Acts + "Catches/catch_z_USA"));

            // Catches any fish but z and runs only 1 s, so the fish still hangs with its y about
            // 50 above the hook's.
            var fish = Catch(page, l => l != "z", 1f);
            Assert.Equal(page.Hook.transform.localPosition.y + 50, fish.transform.localPosition.y, 1f);
            var lastX = 0f;
            // Follows the fish frame by frame, for up to 10 s, until it is deactivated, keeping
            // its last x. Ending below -1024 means it was shaken off to the left.
            for (var i = 0; i < 300 && fish.gameObject.activeSelf; i++)
            {
                lastX = fish.transform.localPosition.x;
                Engine.RunFrame(1f / 30f);
            }
            Assert.True(lastX < -1024, "shaken off to the left: " + lastX);
            // The wrong clip for the caught letter, then the try-again prompt, then the splash, in
            // that order.
            Assert.Equal(new[] { "Sounds/Wrongs/wrong_" + fish.Label.text, "Sounds/TryAgains/try_again_z_USA", "Sounds/" + Acts + "fish_drop_in_water" },
                AudioSource.Played.Where(c => c.Contains("Wrongs") || c.Contains("TryAgains") || c.Contains("drop")));
            // A wrong catch earns no prize, keeps the letter z and leaves saved progress at 3.
            Assert.True(Greens(page) == 0 && page.LabelName.text == "z" && Game.Current.AppOptions.RecognizingProgress == 3);
        }

        [Fact]
        public void InBabyModeOnAFinishedSetOnlyTheCapitalLetterCountsAndTheSetStartsOver()
        {
            Game.Start();
            // Baby mode on set 0, with the set marked finished and progress 2 saved.
            Game.Current.AppOptions.IsBabyMode = true;
            Game.Current.AppOptions.SavelettersSetProgress(0, true);
            Game.Current.AppOptions.RecognizingProgress = 2;
            Clips("BigLetters/A");
            var page = OpenUnderwater(0);

            // The task letter is the capital A, and no progress segments are created.
            Assert.Equal("A", page.LabelName.text);
            Assert.Empty(page.ProgressBar.GetComponentsInChildren<UISprite>());
            // Catching a fish with an empty label earns no prize; at that point every fish shows
            // either nothing or A.
            Catch(page, l => l == "");
            Assert.Equal(0, Greens(page));
            Assert.All(page.FishesFactory.Fishes, f => Assert.True(string.IsNullOrEmpty(f.Label.text) || f.Label.text == "A"));
            // Nine catches follow, three each of A, B and C. Afterwards BigLetters/A has played
            // three times, the page is still current instead of the rewards page, the letter is
            // back to A, and saved progress is still 2.
            foreach (var letter in "AAABBBCCC")
            {
                Catch(page, l => l == letter.ToString());
            }

            Assert.Equal(3, Count("BigLetters/A"));
            Assert.True(Game.CurrentPage == page && page.LabelName.text == "A" && Game.Current.AppOptions.RecognizingProgress == 2);
        }
    }
}
