/*
 * Builds a ShipWreckPage by hand, opens it on a letter set, and drives it with simulated drags and
 * advancing time, checking sounds, sprites, positions and page changes. Open restarts the game,
 * saves the set's progress and baby mode, and places every child in the scaler's space. Light
 * moves the flashlight under a coin and Carry drags a coin to a point. FindAll chains the two to
 * drop every coin into the trunk. Each test calls Open first, because Open is what resets the game
 * and its played-sound list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.FenvilorLib.Unity3D.HandHint.Drag;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using letters.Scripts;
using letters.Scripts.Pages;
using letters.Scripts.Pages.ShipWreck;
using UnityEngine;
using Xunit;

namespace letters.Tests
{
    public class ShipWreckTests
    {
        /// <summary>
        /// Ship is the prefix of the numbered clips, so Ship + "5" names the Ship_5 clip registered
        /// in Open.
        /// </summary>
        private const string Sounds = "Sounds/Acts/ShipWreck/", Ship = Sounds + "Ship/Ship_";
        /// <summary>
        /// Open places the trunk here, so carrying a coin to this point drops it into the trunk.
        /// </summary>
        private static readonly Vector3 TrunkAt = new Vector3(0f, -500f);

        [Fact]
        public void FourCoinsFoundInTheDarkAndDroppedIntoTheTrunkOpenTheRewardsPage()
        {
            var page = Open(0);
            var animals = page.GetComponentInChildren<AnimalsAnimation>();
            // For each coin, this is the index of the enabled position it sits on, or -1 if it
            // sits on none.
            var at = page.Coins.Select(c => page.EnableCoinsPositions.FindIndex(p => p.localPosition == c.transform.localPosition)).ToArray();

            Assert.Equal(new[] { "A", "B", "C", "D" }, page.Coins.Select(c => c.View.spriteName));
            // Every coin sits on its own enabled position, and the four are not laid out as
            // positions 0, 1, 2, 3 in order.
            Assert.True(at.Min() >= 0 && at.Distinct().Count() == 4 && !at.SequenceEqual(new[] { 0, 1, 2, 3 }));
            // With 0.5 s clips, 1.6 s is long enough for the intro line to reach the first
            // letter's sound.
            Engine.Run(1.6f);
            Assert.Equal(new[] { Ship + "1", Ship + "3", "Sounds/BigLetters/a" },
                AudioSource.Played.Where(p => p.Contains("Ship_") || p.Contains("BigLetters")));
            // After the intro the flashlight rests at the scene's centre.
            Assert.Equal(Vector3.zero, page.FlashController.View.transform.localPosition);
            Engine.Run(3.4f);
            Assert.True(page.HintController.DragHint.gameObject.activeSelf);
            // By 5 s in, the drag hint is shown and the first coin has been moved off its
            // StartPosition.
            Assert.NotEqual(page.Coins[0].StartPosition, (Vector2) page.Coins[0].transform.localPosition);

            var moving = new[] { animals.Crab, animals.Seahorse, animals.Jellyfishes[0], animals.Turtle };
            var before = moving.Select(t => t.localPosition).ToArray();
            Engine.Run(1f);
            // Each of the four animals has changed position during that one second.
            Assert.All(moving.Zip(before), m => Assert.NotEqual(m.Second, m.First.localPosition));
            animals.gameObject.SetActive(false);
            animals.gameObject.SetActive(true);
            // The field is private, so it is read by reflection. A single handler after the
            // disable and enable shows the fish is not subscribed twice.
            var completed = (System.Delegate) typeof(Fish).GetField("AnimationCompleted", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(animals.Fishes[0]);
            Assert.Single(completed.GetInvocationList());
            Engine.Run(15f);
            // After 15 more seconds, at least one bubble is showing and has risen above y = -960.
            Assert.Contains(page.ContainerBubble.GetComponentsInChildren<Bubble>(), b => b.AnimationShow && b.transform.localPosition.y > -960f);
            Assert.Contains(animals.Fishes, f => f.gameObject.activeSelf && Mathf.Abs(f.transform.localPosition.x) < 1200f);

            // All four coins are found, and 1.1 s later the trunk has switched to its second
            // sprite and the chest has opened.
            FindAll(page);
            Engine.Run(1.1f);
            Assert.Equal("cut_panel_trunk_2", page.TrunkController.TrunkSprite.spriteName);
            Assert.Contains(Sounds + "chest_open", AudioSource.Played);
            Engine.Run(4f);
            for (int i = 0; i < 4; i++)
            {
                // Each drop hides that coin within a second and fills one more progress sprite, so
                // after coin i exactly i + 1 sprites are full.
                Carry(page.Coins[i], TrunkAt);
                Engine.Run(1f);
                Assert.False(page.Coins[i].gameObject.activeSelf);
                Assert.Equal(i + 1, page.ProgressBar.GetComponentsInChildren<UISprite>().Count(s => s.fillAmount == 1f));
            }
            Assert.Equal("cut_panel_trunk_3", page.TrunkController.TrunkSprite.spriteName);
            // The trunk shows its full sprite, but the page only switches to the rewards page 1.5
            // s later.
            Assert.Same(page, Game.CurrentPage);
            Engine.Run(1.5f);
            Assert.Same(page.RewardsPage, Game.CurrentPage);
        }

        [Fact]
        public void ACoinIsTakenOnlyInTheLightAndSnapsOnlyWhenItsLetterIsAsked()
        {
            // Set 2 holds the letters G to J.
            var page = Open(2);
            var coins = page.Coins;
            Engine.Run(4f);
            Assert.Equal(new[] { "G", "H", "I", "J" }, coins.Select(c => c.View.spriteName));

            // With the lamp 340 units below the coin instead of the default 250, the coin is not
            // grabbed and no coinGrab sound plays.
            Light(page, coins[0], -340f);
            Carry(coins[0], TrunkAt);
            Assert.DoesNotContain(Sounds + "coinGrab", AudioSource.Played);

            // The second coin can be grabbed, but its letter is not the one asked, so dropping it
            // on the trunk sends it back to its start.
            Light(page, coins[1]);
            Carry(coins[1], TrunkAt);
            Assert.Equal(coins[1].StartPosition, (Vector2) coins[1].transform.localPosition);
            Light(page, coins[0]);
            // The asked coin dropped away from the trunk also returns, and two grabs have now
            // sounded.
            Carry(coins[0], new Vector3(600f, 0f));
            Assert.Equal(coins[0].StartPosition, (Vector2) coins[0].transform.localPosition);
            Assert.Equal(2, AudioSource.Played.Count(p => p == Sounds + "coinGrab"));

            // Dropped at (900, -350), the asked coin ends at the first bottom position lowered by
            // 470, that is (-300, -450). It plays coin_install and then Ship_5.
            Carry(coins[0], TrunkAt + new Vector3(900f, 150f));
            Assert.Equal(page.BottomCoinsPositions[0].localPosition - new Vector3(0f, 470f), coins[0].transform.localPosition);
            Assert.Equal(new[] { Sounds + "coin_install", Ship + "5" }, AudioSource.Played.TakeLast(2));

            // Once the first letter is placed, the second coin's letter is asked and it snaps.
            Light(page, coins[1]);
            Carry(coins[1], TrunkAt);
            Assert.True(coins[1].IsSnapped);
        }

        [Fact]
        public void InBabyModeAnyCoinSnapsAndSpeaksItsLetter()
        {
            var page = Open(0, baby: true);
            Engine.Run(4f);
            // Baby mode plays Ship_4 and skips the spoken first letter.
            Assert.Contains(Ship + "4", AudioSource.Played);
            Assert.DoesNotContain("Sounds/BigLetters/a", AudioSource.Played);

            // Any coin, here the third one out of order, snaps and speaks its own letter, c.
            Light(page, page.Coins[2]);
            Carry(page.Coins[2], TrunkAt);
            Assert.True(page.Coins[2].IsSnapped);
            Assert.Equal("Sounds/BigLetters/c", AudioSource.Played.Last());
        }

        [Fact]
        public void OnAFinishedSetTheTrunkFillsWithoutAProgressBarAndANewTaskStarts()
        {
            // A finished set hides the progress bar from the start.
            var page = Open(1, finished: true);
            Assert.False(page.ProgressBar.gameObject.activeSelf);
            Engine.Run(4f);
            FindAll(page);
            Engine.Run(5f);
            // Clearing the played list makes the sound checks below see only what follows the last
            // drops.
            AudioSource.Played.Clear();
            foreach (var coin in page.Coins)
            {
                Carry(coin, TrunkAt);
            }
            // After 3.2 s the page stays current, and the coins are back, unsnapped, showing the
            // next task's letters D to G.
            Engine.Run(3.2f);

            Assert.Same(page, Game.CurrentPage);
            Assert.All(page.Coins, c => Assert.True(c.gameObject.activeSelf && !c.IsSnapped));
            Assert.Equal(new[] { "D", "E", "F", "G" }, page.Coins.Select(c => c.View.spriteName));
            // After chest_complete comes either Ship_8 or Ship_9, then Ship_11 and the new first
            // letter.
            var line = AudioSource.Played.SkipWhile(p => p != Sounds + "chest_complete").Skip(1).ToArray();
            Assert.Contains(line[0], new[] { Ship + "8", Ship + "9" });
            Assert.Equal(new[] { Ship + "11", "Sounds/BigLetters/d" }, line.Skip(1));
        }

        private static void FindAll(ShipWreckPage page)
        {
            foreach (var coin in page.Coins)
            {
                Light(page, coin);
                Carry(coin, TrunkAt);
                Assert.True(coin.IsSnapped);
            }
        }

        // drags the flashlight (by its lamp) to shine from below on the coin
        private static void Light(ShipWreckPage page, Coin coin, float below = -250f)
        {
            // Both drag ends go through Pixel, because Game.Drag takes screen pixels while
            // positions here are scaler-local.
            Game.Drag(Pixel(page.FlashController.View.transform.localPosition), Pixel(coin.transform.localPosition + new Vector3(0f, below)));
        }

        private static void Carry(Coin coin, Vector3 to)
        {
            // The drag starts on the coin's current position, so the coin must first be lit by
            // Light to be picked up.
            Game.Drag(Pixel(coin.transform.localPosition), Pixel(to));
        }

        // the scaler's units: screen pixels, centred
        private static Vector2 Pixel(Vector3 local) => local + new Vector3(1024f, 768f);

        // the page on a letter set as the scene holds it; light, trunk and coins in the scaler's space
        public static ShipWreckPage Open(int set, bool baby = false, bool finished = false)
        {
            // Game.Start comes first so that the baby mode and saved progress set next are in
            // place before the page is created.
            Game.Start();
            Game.Current.AppOptions.IsBabyMode = baby;
            Game.Current.AppOptions.SavelettersSetProgress(set, finished);
            // Every clip lasts 0.5 s: five effects, Ship_1 to Ship_11, and the letters a to j.
            Game.AddClips(0.5f, "coinGrab coin_install coin_drop_into_chest chest_open chest_complete".Split(' ')
                .Concat(Enumerable.Range(1, 11).Select(i => "Ship/Ship_" + i)).Select(c => Sounds + c)
                .Concat("abcdefghij".Select(c => "Sounds/BigLetters/" + c)).ToArray());

            var page = Game.Activity<ShipWreckPage>(set);
            page.PointerManipulationReporter = Game.Object<PointerManipulationReporter>(page, "Pointer");
            page.ProgressBar = Game.ProgressBar(page);
            var scene = (page.Scaler = Game.Object<Scaler>(page, "Scaler")).transform;
            page.ContainerBubble = Game.Object<UIWidget>(scene, "Bubbles").gameObject;
            var flash = page.FlashController = Game.Object<FlashController>(page, "Flash");
            flash.PointerManipulationReporter = page.PointerManipulationReporter;
            (flash.View = Game.Object<UITexture>(scene, "Light")).width = flash.View.height = 200;
            flash.FlashLight = flash.View.gameObject;
            var trunk = page.TrunkController = Game.Object<TrunkController>(scene, "Trunk");
            (trunk.Trunk = trunk.transform).localPosition = TrunkAt;
            trunk.TrunkSprite = trunk.gameObject.AddComponent<UISprite>();
            (page.HintController = Game.Object<HintController>(page, "Hint")).DragHint = Game.Object<DragHandHint>(page, "Hand");
            // The hint starts hidden so the first test can tell that the page shows it.
            page.HintController.DragHint.gameObject.SetActive(false);
            var xs = new[] { -750f, -250f, 250f, 750f };
            // There are eight enabled positions: the four x values at y 450, then the same at y
            // 50.
            page.EnableCoinsPositions = xs.Select(x => Point(scene, x, 450f)).Concat(xs.Select(x => Point(scene, x, 50f))).ToList();
            // Bottom positions are listed in the order -300, 300, -600, 600, all at y 20. The
            // second test relies on index 0 being (-300, 20).
            page.BottomCoinsPositions = new[] { -300f, 300f, -600f, 600f }.Select(x => Point(scene, x, 20f)).ToList();
            for (int i = 0; i < 4; i++)
            {
                var coin = Game.Object<Coin>(scene, "Coin" + i);
                (coin.View = coin.gameObject.AddComponent<UISprite>()).width = coin.View.height = 150;
                page.Coins.Add(coin);
            }

            var animals = Game.Object<AnimalsAnimation>(page, "Animals");
            animals.Crab = Point(animals, 0f, -600f);
            animals.Seahorse = Point(animals, -800f, 0f);
            animals.Turtle = Point(animals, 0f, 0f);
            // Only one jellyfish is given, so the first test's Jellyfishes[0] refers to it.
            animals.Jellyfishes = new List<Transform> { Point(animals, 500f, 0f) };
            animals.Fishes = Enumerable.Range(0, 5).Select(i => Game.Object<Fish>(animals, "Fish" + i)).ToList();
            return Game.Open(page);
        }

        private static Transform Point(Component parent, float x, float y)
        {
            // Each point is an empty UIWidget named "Point" under the parent, used only for its
            // local position.
            var point = Game.Object<UIWidget>(parent, "Point").transform;
            point.localPosition = new Vector3(x, y);
            return point;
        }
    }
}
