/*
 * Drives the identifying activity page end to end through the shared Game helper. Build starts the
 * game on fresh prefs, sets the options under test, wires every object the page expects as a scene
 * would and registers blank textures and clips, then Open navigates to the page and runs the
 * engine until the first word is on screen. The tests find the asked letter from the last played
 * find clip (LastFind), click labels under ContainerLetters through Game.Click, and assert on
 * colours, positions, the clips recorded in AudioSource.Played, the progress bar and the saved
 * IdentifyingProgress. Words.AllWords is a static list shared by all tests, so narrowing it with
 * UseWords relies on Dispose putting it back.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Example;
using letters.Scripts.Pages;
using letters.Scripts.Pages.Identifying;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so _allWords is
    /// captured before each test and restored after it, even when the test fails.
    /// </summary>
    public class IdentifyingTests : System.IDisposable
    {
        private const string Sounds = "Sounds/";
        private const string Find = "Acts/Identifying/Finds/find_";
        /// <summary>
        /// ToList takes a copy, so the later Clear in UseWords does not also empty the snapshot.
        /// </summary>
        private readonly List<string> _allWords = Words.AllWords.ToList();

        public void Dispose() => UseWords(_allWords.ToArray());

        private static void UseWords(params string[] words)
        {
            // The list is cleared and refilled rather than replaced, so anything already holding
            // Words.AllWords sees the new words.
            Words.AllWords.Clear();
            Words.AllWords.AddRange(words);
        }

        // The page as the scene holds it (set 0: abc); its textures and the clips asserted on in Resources.
        private static IdentifyingPage Build(bool babyMode = false, int progress = 0, bool setFinished = false, int set = 0)
        {
            // Options are set after Game.Start because Start deletes the prefs; set beforehand,
            // they would be wiped.
            Game.Start();
            Game.Current.AppOptions.IsBabyMode = babyMode;
            Game.Current.AppOptions.IdentifyingProgress = progress;
            // Whether the set is finished decides whether progress counts: the last test shows a
            // finished set gets no bar items and keeps IdentifyingProgress unchanged.
            Game.Current.AppOptions.SavelettersSetProgress(set, setFinished);
            var page = Game.Activity<IdentifyingPage>(set);
            page.Background = Game.Object<UITexture>(page, "Background");
            page.ContainerBubble = Game.Child(page, "ContainerBubble");
            page.ProgressBar = Game.ProgressBar(page);
            page.TapHint = Game.Object<TapHandHint>(page, "TapHint");
            page.TapHint.gameObject.SetActive(false);
            var animations = page.Animations = Game.Object<IdentifyingAnimations>(page, "Animations");
            animations.ContainerZoom = Game.Child(animations, "ContainerZoom");
            animations.ContainerElement = Game.Child(animations.ContainerZoom.transform, "ContainerElement");
            animations.ContainerLetters = Game.Child(animations.ContainerElement.transform, "ContainerLetters");
            animations.ContainerCat = Game.Child(animations.ContainerElement.transform, "ContainerCat");
            animations.Cat = Game.Skeleton(animations.ContainerCat.transform, "Cat");
            animations.CutShellPrefab = Game.Object<UITexture>(StartScene.Prefabs.transform, "CutShell");
            page.Letter = Game.Object<UILabel>(page, "Letter");
            page.Letter.width = 120;
            page.Letter.height = 160;
            page.Letter.enabled = false; // the template; its copies are shown
            // Each shown copy of the template carries these components; the first test checks that
            // each copy's collider is 120 by 160, matching the label size set above.
            foreach (var type in new[] { typeof(BoxCollider), typeof(UIButtonSimpleBase), typeof(Letter) })
            {
                page.Letter.gameObject.AddComponent(type);
            }
            Game.AddTextures("Images/BG/activity_4_back", "Images/Identifying/cut_shell_1", "Images/Identifying/cut_shell_2");
            // Clips prefixes "Sounds/" to each space-separated name, so the question clips land at
            // "Sounds/Acts/Identifying/Finds/find_a" and so on; correct1 to correct23 cover
            // whichever correct clip is picked, all 0.5 s long.
            Game.AddClips(0.5f, Clips("Acts/Identifying/diver_swim_out More/more_1 BigLetters/a Wrongs/wrong_b Wrongs/wrong_y TryAgains/try_again_b "
                + Find + "a " + Find + "b " + Find + "c " + Find + "z_USA " + string.Join(" ", Enumerable.Range(1, 23).Select(i => "Corrects/correct" + i))));
            return page;
        }

        private static string[] Clips(string names)
            => names.Split(' ').Select(n => Sounds + n).ToArray();

        private static List<UILabel> Labels(IdentifyingPage page)
            => page.Animations.ContainerLetters.GetComponentsInChildren<UILabel>().ToList();

        /// <summary>
        /// Strips the find prefix from the most recent find clip, e.g.
        /// "Sounds/Acts/Identifying/Finds/find_b" gives "b"; Last throws if no question has been
        /// played yet.
        /// </summary>
        private static string LastFind()
            => AudioSource.Played.Last(p => p.StartsWith(Sounds + Find)).Substring((Sounds + Find).Length);

        // Clicks each letter that is the question; the number found.
        private static int FindAll(IdentifyingPage page)
        {
            // The comparison lowers the label text, so the capital "B" of "Baby" counts as an
            // answer to "b".
            var question = LastFind();
            var letters = Labels(page).Where(l => l.text.ToLower() == question).ToList();
            letters.ForEach(l => Game.Click(l));
            return letters.Count;
        }

        // Opens the page as the activities map does; runs until the first word has swum in and been zoomed onto.
        private static IdentifyingPage Open(IdentifyingPage page)
        {
            Game.Open(page);
            // Added to the one second that Game.Open already runs.
            Engine.Run(4f);
            return page;
        }

        [Fact]
        public void FindingTheLettersOfThreeRoundsOpensTheRewards()
        {
            var page = Open(Build());

            var labels = Labels(page);
            // The letters, read left to right, spell a whole word from the list.
            Assert.Contains(string.Concat(labels.Select(l => l.text)), Words.AllWords);
            Assert.All(labels, l => Assert.True(l.enabled && l.GetComponent<BoxCollider>().size == new Vector3(120, 160)));
            // Each label lies to the right of the one before it.
            Assert.True(labels.Zip(labels.Skip(1), (a, b) => a.transform.localPosition.x < b.transform.localPosition.x).All(x => x));
            Assert.Equal(new Vector3(2, 2, 2), page.Animations.ContainerZoom.transform.localScale);
            Assert.StartsWith("Images/Identifying/cut_shell_", page.Animations.ContainerCat.GetComponentInChildren<UITexture>().mainTexture.name);
            Assert.Equal(3, page.ProgressBar.GetComponentsInChildren<UISprite>().Length);

            var progress = new List<int>();
            // At most 20 words, each found and then given 8 s to clear; the loop stops once
            // navigation has left the page.
            for (var words = 0; Game.CurrentPage == page && words < 20; words++, Engine.Run(8f))
            {
                FindAll(page);
                progress.Add(Game.Current.AppOptions.IdentifyingProgress);
            }

            Assert.Same(page.RewardsPage, Game.CurrentPage);
            // Readings of 0 are dropped; the rounds saved along the way must be 1, 2 and 3.
            Assert.Equal(new[] { 1, 2, 3 }, progress.Distinct().Where(p => p > 0));
            Assert.Equal(3, Game.Current.AppOptions.IdentifyingProgress);
        }

        [Fact]
        public void RightAndWrongLettersAndTheHints()
        {
            // With "Baby" as the only word, the labels are B, a, b and y.
            UseWords("Baby");
            var page = Build();
            Game.Open(page);
            Engine.Run(1f);
            var labels = Labels(page);
            // Clicked at 1 s, before any question has been asked, the letter stays white.
            Game.Click(labels[1]);
            Assert.Equal(Color.white, labels[1].color);

            Engine.Run(3f);
            Assert.Equal("b", LastFind());
            AudioSource.Played.Clear();
            // Wrong letter y: it jumps up and turns red, then settles back to y = 0 while wrong_y
            // and a repeat of the question play.
            Game.Click(labels[3]);
            Assert.True(labels[3].transform.localPosition.y > 0 && labels[3].color == Color.red);
            Engine.Run(1f);
            Assert.Equal(0f, labels[3].transform.localPosition.y, 3);
            Assert.Equal(Clips("Wrongs/wrong_y TryAgains/try_again_b"), AudioSource.Played);

            AudioSource.Played.Clear();
            // The capital B answers "b": green, outlined and enlarged.
            Game.Click(labels[0]);
            Assert.True(labels[0].color == Color.green && labels[0].effectStyle == UILabel.Effect.Outline && labels[0].transform.localScale.x > 1);
            Engine.Run(5.2f);
            // After about 5 s idle, the tap hint points at the remaining "b".
            Assert.True(page.TapHint.gameObject.activeSelf && labels[2].transform.position == page.TapHint.TargetPosition);
            Engine.Run(5f);
            Game.Click(labels[0]);
            // A second click on a found letter plays more_1 again; the question is repeated in
            // between.
            Assert.Equal(Clips("More/more_1 " + Find + "b More/more_1"), AudioSource.Played);

            AudioSource.Played.Clear();
            Game.Click(labels[2]);
            // Clicking the last "b" plays one correct clip and ends the word.
            Assert.StartsWith(Sounds + "Corrects/correct", AudioSource.Played.Single());
            Engine.Run(8f);
            Assert.Equal(Vector3.one * 2, page.Animations.ContainerZoom.transform.localScale);
            Assert.Contains(Sounds + "Acts/Identifying/diver_swim_out", AudioSource.Played);
            Assert.Equal("a", LastFind());
            labels = Labels(page);
            Assert.Equal("Baby", string.Concat(labels.Select(l => l.text)));
            AudioSource.Played.Clear();
            Game.Click(labels[0]);
            // Right after the click, only wrong_b has played.
            Assert.Equal(Clips("Wrongs/wrong_b"), AudioSource.Played);
        }

        [Fact]
        public void InBabyModeTheLetterIsShownAndWrongClicksDoNothing()
        {
            UseWords("Baby");
            var page = Open(Build(babyMode: true));
            var labels = Labels(page);

            // In baby mode the asked "a" is already green and no question clip plays.
            Assert.Equal(new[] { Color.white, Color.green, Color.white, Color.white }, labels.Select(l => l.color));
            Assert.DoesNotContain(AudioSource.Played, p => p.Contains("Finds/"));
            AudioSource.Played.Clear();
            Game.Click(labels[3]);
            // Even after 12 s, a wrong click changes nothing and plays nothing.
            Engine.Run(12f);
            Assert.Equal(Color.white, labels[3].color);
            Assert.Empty(AudioSource.Played);

            Game.Click(labels[1]);
            Assert.Equal(Clips("BigLetters/a"), AudioSource.Played);
        }

        [Fact]
        public void TheQuestionForZIsAskedAndRepeatedWithTheLanguagePrefix()
        {
            UseWords("Zebra");
            Open(Build(set: 6));
            // Set 6 with "Zebra" asks with the clip find_z_USA, and the 10 s idle repeat uses the
            // same clip.
            Assert.Equal("z_USA", LastFind());
            AudioSource.Played.Clear();
            Engine.Run(10f);
            Assert.Equal("z_USA", LastFind());
        }

        [Fact]
        public void ProgressResumesFromTheSavedRoundsAndAFinishedSetHasNoBar()
        {
            var page = Open(Build(progress: 2));
            // Saved progress 2 shows as two filled items out of three.
            Assert.Equal(new[] { 1f, 1f, 0f }, page.ProgressBar.GetComponentsInChildren<UISprite>().Select(s => s.fillAmount));

            // Opening with all three rounds saved resets progress to 0 and empties the bar.
            page = Open(Build(progress: 3));
            Assert.All(page.ProgressBar.GetComponentsInChildren<UISprite>(), s => Assert.Equal(0f, s.fillAmount));
            Assert.Equal(0, Game.Current.AppOptions.IdentifyingProgress);

            page = Open(Build(progress: 1, setFinished: true));
            Assert.Empty(page.ProgressBar.GetComponentsInChildren<UISprite>());
            // Runs until 10 letters have been found, several words' worth; on a finished set the
            // page stays and progress stays at 1.
            for (var found = 0; found < 10; Engine.Run(8f))
            {
                found += FindAll(page);
            }
            Assert.Same(page, Game.CurrentPage);
            Assert.Equal(1, Game.Current.AppOptions.IdentifyingProgress);
        }
    }
}
