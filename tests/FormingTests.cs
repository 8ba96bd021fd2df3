/*
 * Exercises the forming activity, where parts of a letter are dragged onto its outline. BuildPage
 * wires the page and registers, for each letter of a set, an outline, the full letter, its name
 * clips and one prefab and texture per part; Pixel turns page-local positions into screen pixels
 * so Game.Drag and Pointer can move parts through input alone. Tests check snapping, the letter
 * reveal and name clip, the progress bar and stored FormingProgress, Next and Prev wrapping, and
 * the move to the rewards page when a set is done.
 */
using System.Linq;
using Assets.FenvilorLib.Unity3D.HandHint.Drag;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Example;
using letters.Scripts.Pages;
using letters.Scripts.Pages.Forming;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class FormingTests
    {
        private const string Snap = "Sounds/Acts/Forming/snap";

        // The page on a letter set as the scene holds it, with the parts, textures and clips of the set's letters.
        private static FormingPage BuildPage(int set)
        {
            // Game.Activity takes the letter set; everything but the input reporter goes under the
            // Scaler, whose scale Pixel reads.
            var page = Game.Activity<FormingPage>(set);
            var ui = page.Scaler = Game.Object<Scaler>(page, "Scaler");
            page.PointerManipulationReporter = Game.Object<PointerManipulationReporter>(page, "Input");
            page.Background = Game.Object<UITexture>(ui, "Background");
            page.ContainerBubbles = new GameObject("Bubbles");
            page.ContainerBubbles.transform.SetParent(ui.transform, false);
            page.ContainerParts = new GameObject("Parts");
            page.ContainerParts.transform.SetParent(ui.transform, false);
            page.NextButton = Game.Object<UIButtonSimpleBase>(ui, "NextButton");
            page.PrevButton = Game.Object<UIButtonSimpleBase>(ui, "PrevButton");
            page.PlayLetterButton = Game.Object<UIButtonSimpleBase>(ui, "PlayLetterButton");
            page.ProgressBar = Game.ProgressBar(ui);
            page.Cat = Game.Skeleton(ui, "Cat", ("hand_up", 1f), ("idle_1", 2f));
            page.DragHint = Game.Object<DragHandHint>(ui, "DragHint");
            page.DragHint.gameObject.SetActive(false);
            page.TapHint = Game.Object<TapHandHint>(ui, "TapHint");
            page.TapHint.gameObject.SetActive(false);

            Game.AddTextures("Images/BG/activity_2_back");
            Game.AddClips(1f, Snap, "Sounds/Acts/Forming/build_letters");
            // Textures get fixed sizes: 400×300 outline, 800×600 letter and 100×80 per part; the
            // part size sets how far a dragged part is kept from the screen edge in the second
            // test.
            foreach (var l in ActiveLetters.GetLettersList(set))
            {
                AddTexture("Images/Forming/" + l + "_outline", 400, 300);
                AddTexture("Images/Forming/" + l, 800, 600);
                Game.AddClips(1f, "Sounds/BigLetters/" + l, "Sounds/BigLetters/" + l + "_USA");
                // The part count per letter comes from LettersPosition, so 'a' gets six; the
                // prefab path 'Parts/a_part1' differs from the texture path 'a_part_1'.
                for (var n = 1; n <= LettersPosition.GetLetterPossition(l).Count; n++)
                {
                    Resources.Add("Images/Forming/Parts/" + l + "_part" + n, Game.Object<UITexture>(StartScene.Prefabs.transform, "part").gameObject);
                    AddTexture("Images/Forming/" + l + "_part_" + n, 100, 80);
                }
            }
            return page;
        }

        private static void AddTexture(string path, int width, int height)
        {
            // Names the texture by its path, which the asserts compare.
            Resources.Add(path, new Texture2D(width, height) { name = path });
        }

        private static Vector2 Pixel(FormingPage page, Vector2 local)
        {
            // Scales a page-local point by the Scaler, then shifts it by half the screen; at
            // 1024×768, where the second test's moves imply scale 0.5, local (100, 0) becomes
            // pixel (562, 384).
            return local * page.Scaler.transform.localScale.x + Stretch.ScreenSize * 0.5f;
        }

        private static void Pointer(Vector2 at, bool pressed)
        {
            // Sets the mouse position and button, then runs one 1/30 s frame so the page sees the
            // change.
            Input.SetMouse(at, pressed);
            Engine.RunFrame(1f / 30f);
        }

        private static void BuildLetter(FormingPage page)
        {
            // Drags each piece from where it lies to its target, in list order.
            foreach (var piece in page.Pieces.ToList())
            {
                Game.Drag(Pixel(page, piece.transform.localPosition), Pixel(page, piece.TargetPosition), 1);
            }
        }

        private static string LetterShown(FormingPage page)
        {
            // Reads the texture on the 'Letter' child: the outline while building, the full letter
            // once built.
            return page.ContainerParts.transform.Find("Letter").GetComponent<UITexture>().mainTexture.name;
        }

        private static int NamesPlayed()
        {
            return AudioSource.Played.Count(p => p.StartsWith("Sounds/BigLetters/"));
        }

        [Fact]
        public void BuildingEveryLetterOfTheSetLeadsToTheRewardsPage()
        {
            var options = Game.Start().AppOptions;
            var page = Game.Open(BuildPage(0));

            // Set 0 starts on 'a' with six parts, each at its own start with x at most 150.
            Assert.Equal("Images/Forming/a_outline", LetterShown(page));
            Assert.Equal("Images/Forming/a_part_6", page.Pieces.Last().View.mainTexture.name);
            var starts = page.Pieces.Select(p => (Vector2) p.transform.localPosition).ToList();
            Assert.True(starts.Distinct().Count() == 6 && starts.All(s => s.x <= 150 && s != Vector2.one));

            // Building 'a' plays one snap per part, stores progress 1, swaps the outline for the
            // full letter and raises the cat's hand, with the name not yet played.
            BuildLetter(page);

            Assert.Equal(6, AudioSource.Played.Count(p => p == Snap));
            Assert.Equal(1, options.FormingProgress);
            Assert.Equal("Images/Forming/a", LetterShown(page));
            Assert.Equal("hand_up", page.Cat.state.GetCurrent(0).AnimationName);
            Assert.True(page.NextButton.gameObject.activeSelf && page.PrevButton.gameObject.activeSelf);
            Assert.Equal(0, NamesPlayed());
            // By 1.6 s the first of three bar slots is full, the parts have faded out and the name
            // has played once.
            Engine.Run(1.6f);
            Assert.Equal(new[] { 1f, 0f, 0f }, page.ProgressBar.GetComponentsInChildren<UISprite>().Select(s => s.fillAmount));
            Assert.All(page.Pieces, p => Assert.Equal(0f, p.View.alpha));
            Assert.Equal(1, NamesPlayed());
            // A click while the name clip plays adds nothing; after 2 s, two quick clicks add only
            // one more name.
            Game.Click(page.PlayLetterButton);
            Assert.Equal(1, NamesPlayed());
            Engine.Run(2f);
            Game.Click(page.PlayLetterButton);
            Game.Click(page.PlayLetterButton);
            Assert.Equal(2, NamesPlayed());

            Game.Click(page.NextButton);
            Assert.Equal("Images/Forming/b_outline", LetterShown(page));
            BuildLetter(page);
            Game.Click(page.NextButton);
            BuildLetter(page);

            // With 'c', the third letter, built, progress is 3 and Next hides; the page stays at
            // 2.5 s and has moved to rewards by 3.5 s, with progress back to 0.
            Assert.Equal(3, options.FormingProgress);
            Assert.False(page.NextButton.gameObject.activeSelf);
            Engine.Run(2.5f);
            Assert.Same(page, Game.CurrentPage);
            Engine.Run(1f);
            Assert.Same(page.RewardsPage, Game.CurrentPage);
            Assert.Equal(0, options.FormingProgress);
        }

        [Fact]
        public void APieceFollowsThePointerInLocalUnitsStaysOnTheScreenAndSnapsOnlyNearItsTarget()
        {
            // The smaller screen makes pixel and local units differ; finally restores 2048×1536
            // even when an assert fails.
            Screen.SetResolution(1024, 768, true);
            try
            {
                Game.Start();
                var page = Game.Open(BuildPage(0));
                var top = page.Pieces.Last();
                var topStart = top.transform.localPosition;
                // At 3 s the drag hint shows the top part on its target; by 4.5 s the hint is
                // hidden and the part is back at its start.
                Engine.Run(3f);
                Assert.True(page.DragHint.gameObject.activeSelf && top.transform.localPosition == (Vector3) top.TargetPosition);
                Engine.Run(1.5f);
                Assert.True(!page.DragHint.gameObject.activeSelf && top.transform.localPosition == topStart);

                var piece = page.Pieces[0];
                var start = (Vector2) piece.transform.localPosition;
                // Pressing a part raises it to the highest depth; moving the pointer 50 pixels
                // moves it 100 local units.
                Pointer(Pixel(page, start), true);
                Assert.Equal(piece, page.Pieces.OrderBy(p => p.View.depth).Last());
                Pointer(Pixel(page, start) + new Vector2(50f, 0f), true);
                Assert.Equal(start + new Vector2(100f, 0f), (Vector2) piece.transform.localPosition);
                // At pixel (1024, 0) the raw local point is (1024, -768), the edge of the
                // 2048×1536 local screen; the part is kept inside by half its 100×80 size, at
                // (1024 - 50, -768 + 40) = (974, -728).
                Pointer(new Vector2(1024f, 0f), true);
                Assert.Equal(new Vector2(974f, (80f - 1536f) / 2f), (Vector2) piece.transform.localPosition);
                // Released 75 units right of its target the part does not snap; in baby mode a
                // drop 70 right and 60 up, about 92 units away, snaps exactly onto the target and
                // plays the snap.
                Pointer(Pixel(page, piece.TargetPosition + new Vector2(75f, 0f)), true);
                Pointer(Pixel(page, piece.TargetPosition + new Vector2(75f, 0f)), false);
                Assert.False(piece.IsSnapped);
                Assert.DoesNotContain(Snap, AudioSource.Played);

                Game.Current.AppOptions.IsBabyMode = true;
                Game.Drag(Pixel(page, piece.transform.localPosition), Pixel(page, piece.TargetPosition + new Vector2(70f, 60f)), 1);
                Assert.True(piece.IsSnapped && piece.transform.localPosition == (Vector3) piece.TargetPosition);
                Assert.Contains(Snap, AudioSource.Played);
            }
            finally
            {
                Screen.SetResolution(2048, 1536, true);
            }
        }

        [Fact]
        public void ArrivingStartsAtTheSetsProgressAndNextAndPrevWrapAroundTheSet()
        {
            var options = Game.Start().AppOptions;
            // Set 6 with stored progress 2 starts on its third letter, 'y', with two of four slots
            // full; building 'z' plays its '_USA' clip and stores 3, and Next then wraps to 'w'.
            options.FormingProgress = 2;
            var page = Game.Open(BuildPage(6));

            Assert.Equal("Images/Forming/y_outline", LetterShown(page));
            Assert.Equal(new[] { 1f, 1f, 0f, 0f }, page.ProgressBar.GetComponentsInChildren<UISprite>().Select(s => s.fillAmount));
            Game.Click(page.NextButton);
            BuildLetter(page);
            Engine.Run(1.6f);
            Assert.Contains("Sounds/BigLetters/z_USA", AudioSource.Played);
            Assert.Equal(3, options.FormingProgress);
            Game.Click(page.NextButton);
            Assert.Equal("Images/Forming/w_outline", LetterShown(page));

            // a finished set starts at its first letter, keeps no progress and never leaves for the rewards
            options = Game.Start().AppOptions;
            // Stored progress 4 is cleared to 0 as the page opens, the bar is hidden, and Prev
            // from 'w' wraps to 'z'.
            options.SavelettersSetProgress(6, true);
            options.FormingProgress = 4;
            page = Game.Open(BuildPage(6));

            Assert.Equal(0, options.FormingProgress);
            Assert.Equal("Images/Forming/w_outline", LetterShown(page));
            Assert.False(page.ProgressBar.gameObject.activeSelf);
            Game.Click(page.PrevButton);
            Assert.Equal("Images/Forming/z_outline", LetterShown(page));
            BuildLetter(page);
            // Four seconds after 'z' is built the page is still current with Next shown.
            Engine.Run(4f);
            Assert.True(Game.CurrentPage == page && page.NextButton.gameObject.activeSelf);
            Assert.Equal(0, options.FormingProgress);
        }
    }
}
