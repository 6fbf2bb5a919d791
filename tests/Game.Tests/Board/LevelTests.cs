using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using State = DiggyCubesFlow.GameState;

namespace Game.Tests
{
    // The jobs of a level, played on screen from the start: swap and clear, win and lose, the out-of-moves offer,
    // pause and options, shuffle and hints, bombs, blockers and objective tiles, and the virtual player.
    public class BoardLevelTests
    {
        static int CubesOnBoard()
        {
            int n = 0;
            foreach (var tile in BoardPlay.Scene.DCGameBoardProperty.AllTilesByRow())
                if (GameScene.GetCubeFromGameTile(tile) != null) n++;
            return n;
        }

        [Fact]
        public void SwapClearsRefillsScoresAndUsesAMove()
        {
            BoardPlay.StartLevel(1);
            Assert.Equal(State.WaitForUserInput, BoardPlay.State);
            Assert.Equal(15, BoardPlay.Scene.GetRemainingMoves());

            var log = GameRun.CaptureLog(() => BoardPlay.PlayOneMove());

            Assert.Equal(State.WaitForUserInput, BoardPlay.State);
            Assert.Equal(14, BoardPlay.Scene.GetRemainingMoves());
            Assert.True(BoardPlay.Scene.DCGameStats.Score >= 150);
            Assert.Equal(25, CubesOnBoard());
            string errors = string.Join("\n", log.Where(e => e.Contains("Exception")));
            Assert.True(errors.Length == 0, errors);
        }

        [Fact]
        public void ReachingTheScoreWinsShowsTheWinScreenAndUnlocksTheNextLevel()
        {
            BoardPlay.StartLevel(1);
            for (int i = 0; i < 15 && BoardPlay.State == State.WaitForUserInput; i++) BoardPlay.PlayOneMove();

            Assert.True(BoardPlay.RunUntilShown("WinScreen", 3600));
            Assert.True(BoardPlay.Scene.IsLevelWon());
            Assert.Equal(2, PlayerProfile.GetInstance().GetLastUnlockedLevel());
        }

        [Fact]
        public void OutOfMovesFiveMoreMovesForTwelveGold()
        {
            BoardPlay.RunOutOfMoves();
            PlayerProfile.GetInstance().AddGold(20, "test");
            int gold = PlayerProfile.GetInstance().GetGold();

            Host.Commands.Click("Pre-Roulette Screen", "PlusFiveMovesButtonActioin");

            Assert.True(BoardPlay.RunUntilState(State.WaitForUserInput));
            Assert.Equal(5, BoardPlay.Scene.GetRemainingMoves());
            Assert.Equal(gold - GameConstants.COST_MOVES_PLUS_5, PlayerProfile.GetInstance().GetGold());
            Host.Scenes.Run(60);
            Assert.False(BoardPlay.IsShown("Pre-Roulette Screen"));
            Assert.True(BoardPlay.Scene.UGuiHUD.IsDisplayed);

            // Out of moves again: the offer comes again rather than the lose screen.
            BoardPlay.Scene.CheatTakeMeDownToOne();
            for (int tries = 0; tries < 5 && BoardPlay.State == State.WaitForUserInput; tries++)
            {
                BoardPlay.Arrange(new[] { 0, 1, 0 });
                BoardPlay.SwapAndSettle(1, 2, 0, 2);
            }
            Assert.True(BoardPlay.RunUntilShown("Pre-Roulette Screen"));
            Assert.Equal(State.Roulette, BoardPlay.State);
        }

        // Short of gold, five more moves opens the gold store (its status layer shows the gold); closing it leads back
        // to the offer alone.
        [Fact]
        public void OutOfMovesShortOfGoldTheGoldStoreLeadsBackToTheOffer()
        {
            BoardPlay.RunOutOfMoves();
            int gold = PlayerProfile.GetInstance().GetGold();
            Assert.True(gold < GameConstants.COST_MOVES_PLUS_5);

            Host.Commands.Click("Pre-Roulette Screen", "PlusFiveMovesButtonActioin");
            Assert.True(BoardPlay.RunUntilShown("GetGold", 300));
            Host.Scenes.Run(120);
            Assert.Equal("" + gold, EngineHost.ActiveObjects().Single(g => EngineHost.PathOf(g).EndsWith("GetGold/statusLayer/goldText")).GetComponent<UnityEngine.UI.Text>().text);
            Host.Commands.Click("GetGold", "CloseWindow");
            Assert.True(BoardPlay.RunUntilShown("Pre-Roulette Screen", 300));
            Host.Scenes.Run(60);
            Assert.Equal(State.Roulette, BoardPlay.State);
            Assert.False(BoardPlay.IsShown("GetGold"));
        }

        [Fact]
        public void PauseTogglesSoundAndResumes()
        {
            BoardPlay.StartLevel(6);
            bool sfx = PlayerProfile.GetInstance().SFXEnabled;
            Host.Commands.Click("InGameHUD", "OnPauseClicked");
            Assert.True(BoardPlay.RunUntilState(State.Pause, 60));
            var options = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("OptionScreen") as uOptionScreen;
            var hud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("InGameHUD") as uInGameHUD;
            Host.Scenes.RunUntil(() => !options.IsAnimating && !hud.IsAnimating, 300);

            Host.Commands.Click("OptionScreen", "OnToggleSFX");
            Assert.Equal(!sfx, PlayerProfile.GetInstance().SFXEnabled);
            Host.Commands.Click("OptionScreen", "OnCloseClicked");

            Assert.True(BoardPlay.RunUntilState(State.WaitForUserInput, 300));
            Assert.Equal(20, BoardPlay.Scene.GetRemainingMoves());
        }

        [Fact]
        public void PauseRestartCostsAHeartAndQuitGoesToTheMap()
        {
            BoardPlay.StartLevel(6);
            int hearts = UserItemHandler.GetInstance().Controller.Hearts;
            BoardPlay.PlayOneMove();
            Host.Commands.Click("InGameHUD", "OnPauseClicked");
            Host.Scenes.Run(60);
            Host.Commands.Click("OptionScreen", "OnRestartButton");
            Host.Scenes.Run(60);
            Host.Commands.Click("confirmOverlay", "OnConfirm");

            Host.Scenes.RunUntil(() => EngineHost.CurrentScene != "GameScene", 300);
            Assert.True(BoardPlay.RunUntilState(State.WaitForUserInput));
            Assert.Equal(20, BoardPlay.Scene.GetRemainingMoves());
            Assert.Equal(hearts - 1, UserItemHandler.GetInstance().Controller.Hearts);

            Host.Commands.Click("InGameHUD", "OnPauseClicked");
            Host.Scenes.Run(60);
            Host.Commands.Click("OptionScreen", "OnMapClicked");
            Host.Scenes.Run(60);
            Host.Commands.Click("confirmOverlay", "OnConfirm");
            Assert.True(Host.Scenes.RunUntil(() => EngineHost.CurrentScene == "AdventureMap_BC2", 600));
        }

        [Fact]
        public void NoValidMoveShufflesTheBoard()
        {
            BoardPlay.StartLevel(1);
            BoardPlay.Arrange();
            Assert.Empty(BoardPlay.Moves());
            var seen = new HashSet<State>();

            // A swap that matches nothing swaps back; the next turn finds no move and shuffles.
            BoardPlay.Swap(BoardPlay.Scene.DCGameBoardProperty[0, 0], BoardPlay.Scene.DCGameBoardProperty[1, 0]);
            Host.Scenes.RunUntil(() => { seen.Add(BoardPlay.State); return seen.Contains(State.Shuffle) && BoardPlay.State == State.WaitForUserInput; }, 1800);

            Assert.Contains(State.UndoSwap, seen);
            Assert.Contains(State.Shuffle, seen);
            Assert.NotEmpty(BoardPlay.Moves());
            Assert.Equal(15, BoardPlay.Scene.GetRemainingMoves());
        }

        [Fact]
        public void IdleTurnHintsTheCubesOfAMove()
        {
            BoardPlay.StartLevel(1);
            var hints = BoardPlay.Scene.HintTiles.ToList();
            Assert.NotEmpty(hints);
            Host.Scenes.Run(150);

            // Each cube holds its own animations: the hinted cubes, and no other, are in the hint state.
            var animations = typeof(DCCube).GetField("cubeAnimations", BindingFlags.NonPublic | BindingFlags.Instance);
            var animatorOf = typeof(DCCubeAnimations).GetField("cubeAnimator", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<DCCube, bool> hinted = cube =>
            {
                var animator = (Animator)animatorOf.GetValue(animations.GetValue(cube));
                Assert.Same(cube.gameObject, animator.gameObject);
                return animator.GetCurrentAnimatorStateInfo(0).IsName("vcue_fish_hint");
            };
            foreach (var tile in hints) Assert.True(hinted(BoardPlay.CubeAt(tile.X, tile.Y)));
            var other = BoardPlay.Scene.DCGameBoardProperty.AllTilesByRow().First(t => !hints.Any(h => h.X == t.X && h.Y == t.Y));
            Assert.False(hinted(BoardPlay.CubeAt(other.X, other.Y)));
        }

        [Fact]
        public void MatchedLineBombClearsItsRow()
        {
            // Level 6 starts with a horizontal line bomb at (1, 5); (3, 4) moved down makes 1,1,1 at x 1..3 of row 5.
            BoardPlay.StartLevel(6);
            Assert.Equal(CubeStatus.BombLineHorizontal, BoardPlay.CubeAt(1, 5).CubeStatusProperty);
            BoardPlay.Arrange(new[] { 2, 5, 1 });
            var aboveLeftEnd = BoardPlay.CubeAt(0, 4);
            UnityEngine.Random.InitState(3);

            BoardPlay.SwapAndSettle(3, 4, 3, 5);

            // (0, 5) was in the bomb's row, not in the match: it was cleared and the cube above fell into it.
            Assert.Same(aboveLeftEnd, BoardPlay.CubeAt(0, 5));
            Assert.Equal(19, BoardPlay.Scene.GetRemainingMoves());
        }

        [Fact]
        public void MatchBesideNetsBreaksThemAndCollectsASandDollar()
        {
            // Level 4 nets row 5: 1,1,1 at x 0..2 of row 4 ((3,4) moved left) breaks the nets below it, not the one at x 4.
            BoardPlay.StartLevel(4);
            var board = BoardPlay.Scene.DCGameBoardProperty;
            Assert.NotNull(DiggyCubesGameScene.GetBlockerFromGameTile(board[0, 5]));
            BoardPlay.Arrange(new[] { 0, 4, 1 }, new[] { 1, 4, 1 });
            UnityEngine.Random.InitState(3);

            BoardPlay.SwapAndSettle(3, 4, 2, 4);

            Assert.Null(DiggyCubesGameScene.GetBlockerFromGameTile(board[0, 5]));
            Assert.NotNull(DiggyCubesGameScene.GetBlockerFromGameTile(board[4, 5]));

            // Level 3 has sand dollar tiles (no cube) at (1,1), (4,1), (1,4), (4,4): 4,4,4 at x 0..2 of row 0 beside (1,1).
            BoardPlay.StartLevel(3);
            Assert.Equal(4, BoardPlay.Scene.GetRemainingObjectiveTiles());
            BoardPlay.Arrange(new[] { 0, 0, 4 }, new[] { 1, 0, 4 });
            UnityEngine.Random.InitState(3);

            BoardPlay.SwapAndSettle(2, 1, 2, 0);

            Assert.Equal(3, BoardPlay.Scene.GetRemainingObjectiveTiles());
        }

        [Fact]
        public void VirtualPlayerObjectiveStatisticIsTheShareCollected()
        {
            // Mend: the objective share was reported as 100 minus the share (and tile goals as remaining tiles).
            BoardPlay.StartLevel(1);
            BoardPlay.Arrange(new[] { 0, 1, 0 });
            UnityEngine.Random.InitState(3);
            BoardPlay.SwapAndSettle(1, 2, 0, 2);
            int score = BoardPlay.Scene.DCGameStats.Score;
            Assert.InRange(score, 1, 499);

            var stats = new List<VirtualPlayer.CollectedStat>();
            BoardPlay.Scene.FillGatheredStatistics(stats);

            Assert.Equal(score * 100 / 500, (int)stats.Single(s => s.Name.EndsWith("Score collected")).Value);
        }
    }
}
