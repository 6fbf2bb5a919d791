using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // PUBs in a level. A player who owns PUFFER_FISH (level 1: costs 4 mana, hits a 3x3 area) plays level 2
    // with it equipped; one boot for the class, each test sets the mana it needs.
    public class PubsInLevelFixture
    {
        public PubsInLevelFixture()
        {
            PubRun.OnMap("PUFFER_FISH");
            PubRun.IntoLevel2();
        }
    }

    public class PubsInLevelTests : IClassFixture<PubsInLevelFixture>
    {
        public PubsInLevelTests(PubsInLevelFixture fixture)
        {
            Assert.Equal(DiggyCubesFlow.GameState.WaitForUserInput, PubRun.State);
        }

        // The PUB waits in the first slot; with its mana full it is dragged onto cell (2,2): the mana is spent (only
        // what later matches earn back, a bubble per 10 cubes, is left), the nine cubes around the cell are collected
        // for points, and no move is spent.
        // (Fails without the mend in DCDetermineRemovables.cs:242: the PUB spent its mana and collected nothing.)
        [Fact]
        public void AChargedPubDraggedOntoTheBoardCollectsItsAreaForItsMana()
        {
            Assert.Equal("PUFFER_FISH", PubRun.View(0).Gachapon.GachaponId);
            PubRun.SetMana(4);
            long scoreBefore = PubRun.Scene.DCGameStats.Score;
            int movesBefore = PubRun.Scene.GetRemainingMoves();
            int usedBefore = PubRun.View(0).NumberOfTimesUsed;
            int manaEarnedBefore = PubRun.Scene.TotalManaAccumulated;

            var log = GameRun.CaptureLog(() => PubRun.DragPub(0, PubRun.ScreenOf(2, 2)));

            Assert.Equal(usedBefore + 1, PubRun.View(0).NumberOfTimesUsed);
            Assert.Equal(PubRun.Scene.TotalManaAccumulated - manaEarnedBefore, PubRun.Scene.Mana);
            Assert.True(PubRun.Scene.DCGameStats.Score > scoreBefore);
            Assert.Equal(movesBefore, PubRun.Scene.GetRemainingMoves());
            Assert.DoesNotContain(log, e => e.Contains("Exception"));
        }

        // The spikes fly off 0.05 s apart; the board goes on only once the last has landed, none is still in flight.
        // (Fails without the mend in DCShootSpikesAnimationScript.cs: the first spike to land ended the animation.)
        [Fact]
        public void TheBoardGoesOnOnlyWhenTheLastSpikeHasLanded()
        {
            PubRun.SetMana(4);
            PubsFlight.DragAndWaitForTheBoard(0, PubRun.ScreenOf(2, 2));

            var inFlight = PubsFlight.InFlight(PubRun.View(0), "ShootSpikes");
            PubRun.RunUntilState(DiggyCubesFlow.GameState.WaitForUserInput);
            Assert.Empty(inFlight);
        }

        // Short of its mana cost the PUB cannot be picked up: nothing is used, spent or collected.
        [Fact]
        public void APubShortOfManaCannotBeDragged()
        {
            PubRun.SetMana(3);
            var cube = GameScene.GetCubeFromGameTile(PubRun.Tile(2, 2));
            int usedBefore = PubRun.View(0).NumberOfTimesUsed;

            PubRun.DragPub(0, PubRun.ScreenOf(2, 2));

            Assert.Equal(usedBefore, PubRun.View(0).NumberOfTimesUsed);
            Assert.Equal(3, PubRun.Scene.Mana);
            Assert.Same(cube, GameScene.GetCubeFromGameTile(PubRun.Tile(2, 2)));
        }

        // Let go off the board, the charged PUB goes back to its slot unused, its mana kept and its targets cleared.
        [Fact]
        public void APubReleasedOffTheBoardIsNotUsed()
        {
            PubRun.SetMana(4);
            int usedBefore = PubRun.View(0).NumberOfTimesUsed;

            PubRun.DragPub(0, PubRun.ScreenOf(2, -6));

            Assert.Equal(usedBefore, PubRun.View(0).NumberOfTimesUsed);
            Assert.Equal(4, PubRun.Scene.Mana);
            Assert.False(PubRun.View(0).Gachapon.activated);
            Assert.Empty(PubRun.View(0).Gachapon.targets);
        }

        // Tapping the mana bubbles offers a refill: for 5 gold every bubble fills (up to the player's 4), and the PUB
        // is ready to use.
        [Fact]
        public void TheManaBubblesAreRefilledForFiveGold()
        {
            PubRun.SetMana(1);
            PubRun.Profile.SpendGold(PubRun.Profile.GetGold());
            PubRun.Profile.AddGold(7, "test");

            GameRun.Click("InGameHUD", "OpenManaFillWindow");
            GameRun.Click("manaFillPopUp", "BuyFillMana");

            Assert.Equal(4, PubRun.Scene.Mana);
            Assert.Equal(2, PubRun.Profile.GetGold());
            Assert.True(PubRun.View(0).Gachapon.IsManaRequirementMet);
        }

        // Each PUB level has its own mana cost and area: PUFFER_FISH hits 3x3 at level 1 (at the board's blank corner
        // only the 3 playable cells: the edge clips it and blank tiles are no targets) and 4x4 (x-1..x+2, y-1..y+2)
        // at level 2; NINJA_SQUID picks 3, then 4, different random cubes.
        [Theory]
        [InlineData("PUFFER_FISH", 1, 0, 0, 4, 3)]
        [InlineData("PUFFER_FISH", 2, 2, 2, 5, 16)]
        [InlineData("NINJA_SQUID", 1, -1, -1, 5, 3)]
        [InlineData("NINJA_SQUID", 2, -1, -1, 6, 4)]
        public void EachLevelHasItsManaCostAndTargetArea(string pub, int level, int x, int y, int manaCost, int targets)
        {
            var gacha = new DCGachapon(pub, level, PubRun.Scene);
            if (x < 0) gacha.TargetSystem.IdentifyRandomTargets(true);
            else gacha.TargetSystem.FindTargetsFromSelectedTile(PubRun.Tile(x, y));

            Assert.Equal(manaCost, gacha.GetCurrentManaCost());
            Assert.Equal(targets, gacha.targets.Distinct().Count());
            Assert.Equal(targets, gacha.targets.Count);
            if (x >= 0)
            {
                int reach = level == 1 ? 1 : 2;
                Assert.All(gacha.targets, t => Assert.InRange((int)t.X, x - 1, x + reach));
                Assert.All(gacha.targets, t => Assert.InRange((int)t.Y, y - 1, y + reach));
            }
        }
    }

    // A PUB with random targets fires by itself at the level's end (bubble time): NINJA_SQUID, set up with the
    // level before its board is loaded, draws its 3 cubes from level 2's 6x6 board. (Without the mend at
    // DCGachaponTargettingSystem.cs:27 it draws from the scene's 6x7 grid and throws IndexOutOfRange.)
    public class PubsAtBubbleTimeTests
    {
        [Fact]
        public void ARandomTargetPubDrawsItsTargetsFromTheLevelsBoard()
        {
            PubRun.OnMap("NINJA_SQUID");
            PubRun.IntoLevel2();
            var gacha = PubRun.View(0).Gachapon;
            UnityEngine.Random.InitState(1);

            for (int i = 0; i < 20; i++)
            {
                gacha.TargetSystem.IdentifyRandomTargets(true);
                Assert.Equal(3, gacha.targets.Distinct().Count());
                Assert.All(gacha.targets, t => Assert.InRange((int)t.Y, 0, PubRun.Scene.BoardHeight - 1));
            }
        }
    }

    // BUBBLE_FISH (level 1: 4 cubes of a row) shoots its bubbles 0.05 s apart; the board goes on only once the last
    // has landed. (Fails without the mend in DCShootBubblesAnimationScript.cs: the first bubble to land ended it.)
    public class PubsBubbleFishTests
    {
        [Fact]
        public void TheBoardGoesOnOnlyWhenTheLastBubbleHasLanded()
        {
            PubRun.OnMap("BUBBLE_FISH");
            PubRun.IntoLevel2();
            PubRun.SetMana(4);
            PubsFlight.DragAndWaitForTheBoard(0, PubRun.ScreenOf(2, 2));

            Assert.Equal(4, PubRun.View(0).Gachapon.targets.Count);
            var inFlight = PubsFlight.InFlight(PubRun.View(0), "ShootBubbles");
            PubRun.RunUntilState(DiggyCubesFlow.GameState.WaitForUserInput);
            Assert.Empty(inFlight);
        }
    }

    static class PubsFlight
    {
        // Drags the PUB onto the board and runs until its animation is reported done (the board leaves the action).
        public static void DragAndWaitForTheBoard(int slot, Vector2 to)
        {
            var from = PubRun.Scene.UGuiHUD.UGuiCamera.WorldToScreenPoint(PubRun.View(slot).transform.position);
            Host.Commands.Drag(from.x, from.y, to.x, to.y, 6);
            Assert.True(PubRun.RunUntilState(DiggyCubesFlow.GameState.GachaExecuteAction, 120));
            Assert.True(Host.Scenes.RunUntil(() => PubRun.State != DiggyCubesFlow.GameState.GachaExecuteAction, 600));
        }

        // The PUB's projectiles (named after their effect) still tweening towards their targets.
        public static System.Collections.Generic.List<string> InFlight(uGachaponView view, string effect)
        {
            return view.transform.Cast<Transform>()
                .Where(t => t.name.Contains(effect) && Holoville.HOTween.HOTween.IsTweening(t))
                .Select(t => t.name).ToList();
        }
    }
}
