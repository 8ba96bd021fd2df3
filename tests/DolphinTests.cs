/*
 * Plays the dolphin activity on letter set 0 through the harness. Build starts the game, stores
 * the dolphin progress, baby mode and set-finished flag, and wires the page with two Spine
 * skeletons, five balls, a one-step miss path and a two-step throw path, then registers the
 * textures and 0.5 s clips the page loads. The helpers read back what the page did: the dolphin
 * animation, the ball labels, the last asked letter rebuilt from the clips played, and the
 * progress-bar fills. Tests click balls and advance time to check right and wrong answers, the
 * hint, baby mode, and how progress is kept or reset.
 */
using System.Linq;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Scripts.Pages;
using letters.Scripts.Pages.Dolphin;
using UnityEngine;
using Xunit;
using Step = letters.Scripts.Pages.Dolphin.BallController.BallElements;

namespace letters.Tests
{
    public class DolphinTests
    {
        private const string Sounds = "Sounds/";
        private const string Acts = Sounds + "Acts/Dolphin/";

        // The page as the scene holds it, on set 0; its assets in Resources.
        private static DolphinPage Build(int progress = 0, bool finished = false, bool baby = false)
        {
            // Game.Start runs inside every Build, which the third test relies on when it builds
            // the page three times with different stored options.
            Game.Start();
            var options = Game.Current.AppOptions;
            options.DolphinProgress = progress;
            options.IsBabyMode = baby;
            options.SavelettersSetProgress(0, finished);
            var page = Game.Activity<DolphinPage>(0);
            page.TextureBg = Game.Object<UITexture>(page, "Bg");
            page.TextureDock = Game.Object<UITexture>(page, "Dock");
            var rack = Game.Object<RackAnimation>(page, "Rack");
            // The rack's reflection, behind and front all point at one sprite, whose name the
            // second test checks.
            rack.Reflection = rack.Behind = rack.Front = rack.gameObject.AddComponent<UISprite>();
            var dolphin = page.Dolphin = Game.Object<DolphinController>(page, "Dolphin");
            // Dolphin animation names with their lengths; the water skeleton gets the same list
            // with 'water_' prefixed, such as 'water_dive' of 1.
            var spine = new[] { ("dive", 1f), ("idle", 2f), ("yes", 1f), ("no", 1f), ("trick", 1.5f), ("sail_away", 1.5f) };
            dolphin.Dolphin = Game.Skeleton(dolphin, "Spine", spine);
            dolphin.Water = Game.Skeleton(dolphin, "Water", spine.Select(a => ("water_" + a.Item1, a.Item2)).ToArray());
            var balls = page.BallController = Game.Object<BallController>(page, "Balls");
            // Five balls, placed at x 0, 200, 400, 600 and 800 by the Ball helper.
            balls.Balls = Enumerable.Range(0, 5).Select(i => Ball(balls, i)).ToList();
            // A right ball flies up to (0, 400), then down to (0, -300) with water and the splash
            // clip; the first test finds water on at 0.7 s and the ball at its end with water off
            // by 1.2 s. A miss takes the ball to (-100, 0).
            balls.BallPositions = new[] { new Step { EndPosition = new Vector3(0, 400), Duration = 500, SoundEffect = "Acts/Dolphin/ball_throw" },
                new Step { EndPosition = new Vector3(0, -300), Duration = 500, WaterAnimation = true, SoundEffect = "Acts/Dolphin/splash" } }.ToList();
            balls.BallPositionsIncorrect = new[] { new Step { EndPosition = new Vector3(-100, 0), Duration = 500 } }.ToList();
            page.ProgressBar = Game.ProgressBar(page);
            page.TapHint = Game.Object<TapHandHint>(page, "TapHint");

            Game.AddTextures("Images/BG/Full/activity_8_back", "Images/Dolphin/activity_8_back_dock");
            // Each 'D/' becomes 'Acts/Dolphin/' before splitting on spaces and prefixing
            // 'Sounds/', so 'D/splash' is registered as 'Sounds/Acts/Dolphin/splash'.
            Game.AddClips(0.5f, "alphabet/upper alphabet/lower BigLetters/a BigLetters/b BigLetters/c D/ball_throw D/splash D/Dolphin_Intro1 D/Dolphin_Intro2 D/Incorrects/Incorrect_0 D/Incorrects/Incorrect_1"
                .Replace("D/", "Acts/Dolphin/").Split(' ').Select(c => Sounds + c).ToArray());
            return page;
        }

        private static Ball Ball(Component parent, int i)
        {
            var ball = Game.Object<Ball>(parent, "Ball");
            ball.transform.localPosition = new Vector3(i * 200, 0);
            ball.Button = ball.gameObject.AddComponent<UIButtonSimpleBase>();
            // The label sits inside the shifted part, and the same label object is also the one
            // that rotates.
            ball.Shadow = Game.Object<UISprite>(ball, "Shadow").gameObject;
            ball.ObjShift = Game.Object<UIWidget>(ball, "Shift").gameObject;
            ball.ObjRotate = (ball.Label = Game.Object<UILabel>(ball.ObjShift.transform, "Label")).gameObject;
            ball.Water = Game.Object<UISprite>(ball.ObjShift.transform, "Water");
            return ball;
        }

        // Navigates to the page as the activities map does; in 5 s the dolphin is up and the task said.
        private static DolphinPage Arrive(DolphinPage page, float seconds = 4f)
        {
            Game.Open(page);
            Engine.Run(seconds);
            return page;
        }

        /// <summary>
        /// Name of the animation on track 0 of the dolphin skeleton.
        /// </summary>
        private static string Dolphin(DolphinPage page) => page.Dolphin.Dolphin.state.GetCurrent(0).AnimationName;

        private static string Labels(DolphinPage page) => string.Concat(page.BallController.Balls.Select(b => b.Label.text));

        // The letter the last task asked: its size, then its name
        private static string Asked()
        {
            // Substring(18) drops the 18-character 'Sounds/BigLetters/' prefix, and the case comes
            // from the last alphabet clip: after 'Sounds/alphabet/upper' and 'Sounds/BigLetters/b'
            // the letter is 'B'. Last throws if no such clip has played.
            var name = AudioSource.Played.Last(p => p.StartsWith(Sounds + "BigLetters/")).Substring(18);
            return AudioSource.Played.Last(p => p.StartsWith(Sounds + "alphabet/")).EndsWith("upper") ? name.ToUpper() : name;
        }

        /// <summary>
        /// With right false this is the first ball whose label is not the letter.
        /// </summary>
        private static Ball Ball(DolphinPage page, string letter, bool right = true) => page.BallController.Balls.First(b => (b.Label.text == letter) == right);

        /// <summary>
        /// Includes inactive sprites, so a hidden bar still reports its fills and an empty array
        /// means the bar has no slot sprites at all.
        /// </summary>
        private static float[] Filled(DolphinPage page) => page.ProgressBar.GetComponentsInChildren<UISprite>(true).Select(s => s.fillAmount).ToArray();

        // Clicks the asked ball; in 6 s the next task is said.
        private static void Answer(DolphinPage page)
        {
            Game.Click(Ball(page, Asked()).Button);
            Engine.Run(6f);
        }

        [Fact]
        public void TheDolphinAsksLettersTakesRightBallsAndThreeTricksOpenTheRewards()
        {
            // Half a second in, the dolphin is still diving; by 4 s it idles and the balls show a,
            // b and c with exactly four labels whose other case is also on a ball, as in 'aAbBc'.
            var page = Arrive(Build(), 0.5f);
            Assert.Equal("dive", Dolphin(page));
            Engine.Run(3.5f);
            var labels = Labels(page);
            Assert.Equal("abc", string.Concat(labels.ToLower().Distinct().OrderBy(c => c)));
            Assert.Equal(4, labels.Count(c => labels.Contains(char.IsUpper(c) ? char.ToLower(c) : char.ToUpper(c))));
            Assert.Equal("idle", Dolphin(page));
            // The first two clips are skipped; after them come the intro, then the size and the
            // name, compared by their second path segment, so 'Sounds/alphabet/upper' counts as
            // 'alphabet'.
            Assert.Equal(new[] { Acts + "Dolphin_Intro1", "alphabet", "BigLetters" }, AudioSource.Played.Skip(2).Select((p, i) => i == 0 ? p : p.Split('/')[1]));
            Assert.Equal(new[] { 0f, 0f, 0f }, Filled(page));
            AudioSource.Played.Clear();
            // Left idle for 9 s, the page plays exactly two clips.
            Engine.Run(9f);
            Assert.Equal(2, AudioSource.Played.Count);

            // Each progress step takes two right balls: after the first the bar slot is half full
            // and the labels are unchanged; the second, in Answer, stores the step, after which
            // the labels are read again.
            for (int task = 1; task <= 3; task++)
            {
                var ball = Ball(page, Asked());
                AudioSource.Played.Clear();
                Game.Click(ball.Button);
                Assert.Equal("yes", Dolphin(page));
                Engine.Run(0.7f);
                Assert.True(ball.Water.gameObject.activeSelf);
                Engine.Run(0.5f);
                Assert.Equal(new Vector3(0, -300), ball.ObjShift.transform.localPosition);
                Assert.False(ball.Water.gameObject.activeSelf);
                Assert.Equal(new[] { Acts + "ball_throw", Acts + "splash" }, AudioSource.Played);
                Engine.Run(5f);
                Assert.Equal(0.5f, Filled(page)[task - 1]);
                Assert.Equal(labels, Labels(page));

                Answer(page);
                Assert.Equal(task, Game.Current.AppOptions.DolphinProgress);
                labels = Labels(page);
            }
            // Three stored steps end the activity: a second later the rewards page is current.
            Engine.Run(1f);
            Assert.Same(page.RewardsPage, Game.CurrentPage);
        }

        [Fact]
        public void AMissFliesBackTheSecondSailsAwayToANewTaskAndTheHintPointsAtTheRightBall()
        {
            var page = Arrive(Build());
            // By 4 s the rack's sprite carries a 'cut_rack_water_front_' name.
            Assert.StartsWith("cut_rack_water_front_", page.GetComponentInChildren<UISprite>().spriteName);
            var asked = Asked();
            var right = Ball(page, asked);
            var wrong = Ball(page, asked, false);
            // Six idle seconds later the hand taps the ball with the asked letter.
            Engine.Run(6f);
            Assert.True(page.TapHint.IsAnimating);
            Assert.Equal(right.transform.position, page.TapHint.TargetPosition);

            AudioSource.Played.Clear();
            // A first miss hides the hint, plays the first incorrect clip and the dolphin's 'no';
            // a click on the right ball then leaves its shadow shown, and 3 s later the wrong ball
            // sits at the miss position while the same letter is still asked.
            Game.Click(wrong.Button);
            Assert.False(page.TapHint.gameObject.activeSelf);
            Assert.Equal(new[] { Acts + "Incorrects/Incorrect_0" }, AudioSource.Played);
            Assert.Equal("no", Dolphin(page));
            Game.Click(right.Button);
            Assert.True(right.Shadow.activeSelf);
            Engine.Run(3f);
            Assert.Equal(new Vector3(-100, 0), wrong.ObjShift.transform.localPosition);
            Assert.Equal("idle", Dolphin(page));
            Assert.Equal(asked, Asked());

            // A second miss on one task plays the second incorrect clip, and 1.1 s later the
            // dolphin sails away; 5 s after that the wrong ball is back at zero with its shadow
            // and the asked letter is one shown on the balls.
            Game.Click(wrong.Button);
            Assert.Contains(Acts + "Incorrects/Incorrect_1", AudioSource.Played);
            Engine.Run(1.1f);
            Assert.Equal("sail_away", Dolphin(page));
            AudioSource.Played.Clear();
            Engine.Run(5f);
            Assert.True(wrong.Shadow.activeSelf);
            Assert.Equal(Vector3.zero, wrong.ObjShift.transform.localPosition);
            Assert.Contains(Asked(), Labels(page));
        }

        [Fact]
        public void BabyModeTakesAnyBallSpentProgressRestartsAFinishedSetNeverEnds()
        {
            // Baby mode shows upper-case letters only, plays the second intro and no size clip.
            var page = Arrive(Build(baby: true));
            var labels = Labels(page);
            Assert.Equal(labels.ToUpper(), labels);
            Assert.Contains(Acts + "Dolphin_Intro2", AudioSource.Played);
            Assert.DoesNotContain(AudioSource.Played, p => p.Contains("alphabet/"));
            // A letter found on only one ball; clicking it in baby mode still counts, playing its
            // name and the splash within 1.2 s.
            var extra = page.BallController.Balls.First(b => labels.Count(c => c == b.Label.text[0]) == 1); // not asked
            AudioSource.Played.Clear();
            Game.Click(extra.Button);
            Engine.Run(1.2f);
            Assert.Equal(new[] { Sounds + "BigLetters/" + extra.Label.text.ToLower(), Acts + "splash" }, AudioSource.Played);

            // A stored progress of 3 is reset to 0 on arrival.
            Arrive(Build(progress: 3));
            Assert.Equal(0, Game.Current.AppOptions.DolphinProgress);

            // On a finished set there is no progress bar, and two answered tasks leave the page
            // current and the stored progress at 2.
            page = Arrive(Build(progress: 2, finished: true));
            Assert.Empty(Filled(page));
            Answer(page);
            Answer(page);
            Assert.Same(page, Game.CurrentPage);
            Assert.Equal(2, Game.Current.AppOptions.DolphinProgress);
        }
    }
}
