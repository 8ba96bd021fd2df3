/*
 * Tests the lower-case raft activity. Open builds the page on a letter set the way a scene holds
 * it (camera, water, progress bar, drag hint, raft letter sprites, a cat skeleton with timed
 * animations, a timber prefab) and navigates to it. Place drags a timber through Game.Drag in
 * screen coordinates, and FillRaft drops each timber into the slot with its own index, which
 * matches because the set's timbers come in slot order. The tests assert the snapping rules, the
 * clips in AudioSource.Played, the cat's animation sequence, the saved LowerCaseProgress and when
 * the rewards page opens.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.HandHint.Drag;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using letters.Example;
using letters.Scripts.Pages;
using letters.Scripts.Pages.LowerCase;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class LowerCaseTests
    {
        private const string Sounds = "Sounds/Acts/LowerCase/";
        /// <summary>
        /// Local x of the five raft slots inside ContainerParts; Slot puts them at y = -250, and a
        /// snapped timber sits exactly there.
        /// </summary>
        private static readonly float[] SlotsX = { -815f, -665f, -515f, -370f, -225f };

        [Fact]
        public void ThreeRaftsOfTimbersOpenTheRewardsPage()
        {
            var page = Open(0);
            var water = page.GetComponentInChildren<WaterController>().Texture;
            // Read before the engine runs, so the later inequality shows the water texture
            // scrolling.
            var uvX = water.uvRect.x;

            // Set 0 gives letters a, b, c, a, b, the same order as the slots' top sprites, which
            // is why FillRaft can match by index.
            Assert.Equal(new[] { "a", "b", "c", "a", "b" }, Timbers(page).Select(t => t.Letter));
            Assert.Equal(new[] { "a_small", "b_small", "c_small", "a_small", "b_small" }, page.RaftController.TopLettersSprites.Select(s => s.spriteName));
            Assert.Equal("idle", page.Cat.Cat.state.GetCurrent(0).AnimationName);
            Assert.True(page.ProgressBar.gameObject.activeSelf);
            Assert.Equal(3, page.ProgressBar.transform.childCount);
            Assert.Contains(Sounds + "river_ambience", AudioSource.Played);
            Engine.Run(1f);
            Assert.Contains(Sounds + "Raft_1", AudioSource.Played);
            Assert.NotEqual(uvX, water.uvRect.x);

            for (int raft = 1; raft <= 3; raft++)
            {
                AudioSource.Played.Clear();
                FillRaft(page);
                Assert.Equal(5, AudioSource.Played.Count(p => p == Sounds + "timber_install"));
                var animations = new List<string>();
                var raftPositions = new List<Vector3>();
                // 300 frames at 1/30 s is 10 s; the animation name is recorded only when it
                // changes, and it is null while track 0 has no entry.
                for (int frame = 0; frame < 300; frame++)
                {
                    Engine.RunFrame(1f / 30f);
                    var name = page.Cat.Cat.state.GetCurrent(0)?.AnimationName;
                    if (animations.LastOrDefault() != name)
                    {
                        animations.Add(name);
                    }
                    raftPositions.Add(page.RaftAnimation.Container.transform.localPosition);
                }
                // Skipped after the third raft, since by then the page has gone to rewards.
                if (raft < 3)
                {
                    Assert.Equal(new[] { "jump_stand", "jump_preparation", "jump_jump", "swim", "idle" }, animations);
                    // The raft dips to between -350 and -300 and floats off beyond x = 1500.
                    Assert.InRange(raftPositions.Min(p => p.y), -350f, -300f);
                    Assert.True(raftPositions.Max(p => p.x) > 1500f);
                    Assert.Equal(raft, Game.Current.AppOptions.LowerCaseProgress);
                    Assert.Equal(raft, page.ProgressBar.GetComponentsInChildren<UISprite>().Count(s => s.fillAmount == 1f));
                    // A new raft brings five fresh, unsnapped timbers.
                    Assert.Equal(5, Timbers(page).Count(t => !t.IsSnapped));
                }
            }

            Assert.Same(page.RewardsPage, Game.CurrentPage);
            // Finishing the third raft sets saved progress back to 0.
            Assert.Equal(0, Game.Current.AppOptions.LowerCaseProgress);
        }

        [Fact]
        public void ATimberSnapsOnlyIntoAFreeSlotOfItsLetter()
        {
            var page = Open(0);
            var timbers = Timbers(page);

            AudioSource.Played.Clear();
            // Timber a dropped on slot 1 (a b slot) and timber b dropped away from all slots both
            // go back to where they started.
            Place(page, timbers[0], Slot(1));
            Place(page, timbers[1], Vector3.zero);
            Assert.Equal(timbers[0].StartPosition, (Vector2) timbers[0].transform.localPosition);
            Assert.Equal(timbers[1].StartPosition, (Vector2) timbers[1].transform.localPosition);
            // Two drags account for four grab clips.
            Assert.Equal(4, AudioSource.Played.Count(p => p == Sounds + "timber_grab"));

            Engine.Run(0.5f);
            // Dropped 50 units off slot 3 (an a slot), timber a still snaps in; timber 3, also an
            // a, is then turned away from that taken slot and snaps into free slot 0.
            Place(page, timbers[0], Slot(3) + new Vector3(50f, 50f));
            Place(page, timbers[3], Slot(3));
            Assert.Equal(timbers[3].StartPosition, (Vector2) timbers[3].transform.localPosition);
            Engine.Run(0.5f);
            Place(page, timbers[3], Slot(0));

            Assert.Equal(Slot(3), timbers[0].transform.localPosition);
            Assert.Equal(Slot(0), timbers[3].transform.localPosition);
            Assert.True(timbers[0].IsSnapped && timbers[3].IsSnapped && !timbers[1].IsSnapped);
            Assert.Equal(2, AudioSource.Played.Count(p => p == Sounds + "timber_install"));
        }

        [Fact]
        public void InBabyModeAnyFreeSlotTakesATimberAndSpeaksItsLetter()
        {
            // Baby mode hides the top letter sprites and skips the Raft_1 prompt.
            var page = Open(0, baby: true);
            var timbers = Timbers(page);
            Engine.Run(1f);

            Assert.True(page.RaftController.TopLettersSprites.All(s => !s.enabled));
            Assert.DoesNotContain(Sounds + "Raft_1", AudioSource.Played);
            // Timber c takes slot 0 of letter a and speaks "c"; timber a is then turned away
            // because slot 0 is no longer free.
            Place(page, timbers[2], Slot(0));
            Place(page, timbers[0], Slot(0));

            Assert.Equal(Slot(0), timbers[2].transform.localPosition);
            Assert.Contains("Sounds/BigLetters/c", AudioSource.Played);
            Assert.Equal(timbers[0].StartPosition, (Vector2) timbers[0].transform.localPosition);
        }

        [Fact]
        public void IdleTheDragHintCarriesAFreeTimberToItsSlotUntilATimberIsPressed()
        {
            var page = Open(2);
            var timbers = Timbers(page);
            // Waits up to 10 s for the idle hint to appear, then 1.3 s more, by which point it has
            // carried timber 0 onto slot 0.
            for (int i = 0; i < 300 && !page.DragHint.gameObject.activeSelf; i++)
            {
                Engine.RunFrame(1f / 30f);
            }
            Engine.Run(1.3f);

            Assert.True(page.DragHint.gameObject.activeSelf);
            Assert.Equal(Slot(0), timbers[0].transform.localPosition);
            // Pressing another timber hides the hint and sends timber 0 back to its start.
            Place(page, timbers[1], Slot(1));

            Assert.False(page.DragHint.gameObject.activeSelf);
            Assert.Equal(timbers[0].StartPosition, (Vector2) timbers[0].transform.localPosition);
        }

        [Fact]
        public void SavedRaftsCountUnlessTheSetIsFinished()
        {
            // Opening with three rafts saved resets progress to 0.
            var page = Open(1, progress: 3);
            Assert.Equal(0, Game.Current.AppOptions.LowerCaseProgress);

            // With two saved, a single raft completes the set and opens rewards.
            page = Open(1, progress: 2);
            FillRaft(page);
            Engine.Run(10f);
            Assert.Same(page.RewardsPage, Game.CurrentPage);

            // On a finished set there is no bar, three rafts do not open rewards and saved
            // progress stays at 2.
            page = Open(1, progress: 2, finished: true);
            Assert.False(page.ProgressBar.gameObject.activeSelf);
            for (int raft = 0; raft < 3; raft++)
            {
                FillRaft(page);
                Engine.Run(10f);
            }
            Assert.Same(page, Game.CurrentPage);
            Assert.Equal(2, Game.Current.AppOptions.LowerCaseProgress);
        }

        private static Vector3 Slot(int index) => new Vector3(SlotsX[index], -250f);

        /// <summary>
        /// Five sprites under the raft, all named "Letter", one per slot.
        /// </summary>
        private static UISprite[] Sprites(Component raft) => Enumerable.Range(0, 5).Select(i => Game.Object<UISprite>(raft, "Letter")).ToArray();

        private static Timber[] Timbers(LowerCasePage page) => page.ContainerParts.GetComponentsInChildren<Timber>();

        private static void FillRaft(LowerCasePage page)
        {
            var timbers = Timbers(page);
            for (int i = 0; i < timbers.Length; i++)
            {
                Place(page, timbers[i], Slot(i));
            }
        }

        // the camera shows a unit a pixel, centred
        private static void Place(LowerCasePage page, Timber timber, Vector3 localPosition)
        {
            // With the camera's orthographic size of 768 set in Open, adding (1024, 768) turns a
            // world position into the screen point that Game.Drag feeds to Input.
            var centre = new Vector3(1024f, 768f);
            // The target is ContainerParts' world position plus the slot offset, which assumes no
            // scaling between ContainerParts and the world.
            Game.Drag(timber.transform.position + centre, page.ContainerParts.position + localPosition + centre);
        }

        // the page on a letter set, built as the scene holds it
        public static LowerCasePage Open(int set, bool baby = false, int progress = 0, bool finished = false)
        {
            Game.Start();
            var options = Game.Current.AppOptions;
            options.IsBabyMode = baby;
            options.LowerCaseProgress = progress;
            options.SavelettersSetProgress(set, finished);
            Game.AddClips(1f, Sounds + "river_ambience", Sounds + "Raft_1",
                Sounds + "timber_install", Sounds + "timber_grab", "Sounds/BigLetters/c");
            // A null parent puts the camera under a new UI Root.
            Game.Object<Camera>(null, "Camera").orthographicSize = 768f;

            var page = Game.Activity<LowerCasePage>(set);
            page.PointerManipulationReporter = Game.Object<PointerManipulationReporter>(page, "Pointer");
            page.Panel = Game.Object<UIPanel>(page, "Panel");
            Game.Object<WaterController>(page, "Water").Texture = Game.Object<UITexture>(page, "WaterTexture");
            page.ProgressBar = Game.ProgressBar(page);
            page.DragHint = Game.Object<DragHandHint>(page, "Hand");
            page.DragHint.gameObject.SetActive(false);

            page.RaftController = Game.Object<RaftController>(page, "Raft");
            page.RaftController.TopLettersSprites = Sprites(page.RaftController);
            page.RaftController.BottomLettersSprites = Sprites(page.RaftController);
            page.RaftAnimation = Game.Object<RaftAnimation>(page, "RaftAnimation");
            page.RaftAnimation.Container = Game.Object<UIPanel>(page.RaftAnimation, "Container").gameObject;
            page.ContainerParts = Game.Object<UIPanel>(page.RaftAnimation.Container.transform, "Parts").transform;
            page.ContainerParts.localPosition = new Vector3(352f, 235f);
            // The cat's animations last 1 s or 0.5 s; the cat state sampled after each raft must
            // step through them in order.
            var skeleton = Game.Skeleton(page.RaftAnimation.Container.transform, "Cat",
                ("idle", 1f), ("jump_stand", 0.5f), ("jump_preparation", 0.5f), ("jump_jump", 1f), ("swim", 1f));
            page.Cat = skeleton.gameObject.AddComponent<LowerCaseCat>();
            page.Cat.Cat = skeleton;
            page.PositionsPart = new[] { -800f, -400f, 0f, 400f, 800f }.Select(x => new Vector2(x, 450f)).ToArray();

            var log = Game.Object<Timber>(StartScene.Prefabs.transform, "Timber");
            log.View = log.gameObject.AddComponent<UISprite>();
            log.Collider = log.gameObject.AddComponent<BoxCollider2D>();
            // The 200 by 100 collider is what a drag has to hit to grab the timber.
            log.Collider.size = new Vector2(200f, 100f);
            log.Labels = new List<UISprite> { Game.Object<UISprite>(log, "Label1"), Game.Object<UISprite>(log, "Label2") };
            page.LogPrefab = log;
            return Game.Open(page);
        }
    }
}
