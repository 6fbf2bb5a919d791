using System;
using System.Linq;
using UnityEngine;
using Xunit;
using State = DiggyCubesFlow.GameState;

namespace Game.Tests
{
    // Playing a level from the start: the moves left on the HUD, the litter level and the lucky spin's ends.
    public class BoardLevelPlayTests
    {
        static string MovesLabel()
        {
            var hud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("InGameHUD") as uInGameHUD;
            return hud.GetComponentsInChildren<UnityEngine.UI.Text>(true).First(t => t.name == "labelMoves").text;
        }

        [Fact]
        public void MovesLabelCountsDown()
        {
            BoardPlay.StartLevel(3);
            Assert.Equal("15", MovesLabel());
            BoardPlay.PlayOneMove();
            Assert.Equal(State.WaitForUserInput, BoardPlay.State);
            Assert.Equal("14", MovesLabel());
        }
    
        [Fact]
        public void LitterLevelIsWonByBringingTheBootsDownToTheWhirlpools()
        {
            // Level 5: boots at (1,0), (4,0), (0,1), (3,1), whirlpools on the bottom row (5). A match of 3 on the bottom row
            // under the left or the right half lowers the boots above it by one (a swap that uses no move is played again).
            BoardPlay.StartLevel(5);
            var board = BoardPlay.Scene.DCGameBoardProperty;
            Func<bool, bool> bootsLeft = left => board.AllTilesByRow().Any(t => (t.X < 3) == left && BoardPlay.CubeAt(t.X, t.Y) != null && BoardPlay.CubeAt(t.X, t.Y).IsAnItem);
            UnityEngine.Random.InitState(3);
            for (int move = 0; move < 40 && BoardPlay.State == State.WaitForUserInput; move++)
            {
                if (bootsLeft(true))
                {
                    BoardPlay.Arrange(new[] { 0, 5, 0 }, new[] { 1, 5, 0 }, new[] { 2, 4, 0 });
                    BoardPlay.SwapAndSettle(2, 4, 2, 5);
                }
                else
                {
                    BoardPlay.Arrange(new[] { 3, 5, 4 }, new[] { 4, 5, 4 }, new[] { 5, 4, 4 });
                    BoardPlay.SwapAndSettle(5, 4, 5, 5);
                }
            }

            Assert.True(BoardPlay.RunUntilShown("WinScreen", 3600));
            // Each boot that reached a whirlpool has left the board (its destroy animation's event removed it).
            Assert.DoesNotContain(EngineHost.ActiveObjects(), g => g.transform.parent == BoardPlay.Scene.transform && g.GetComponent<DCCube>() != null && g.GetComponent<DCCube>().IsAnItem);
        }

        // The out-of-moves offer on the litter level shows the boots left; declining it loses the level.
        [Fact]
        public void LitterLevelOutOfMovesShowsTheBootsLeftAndIsLostOnDeclining()
        {
            BoardPlay.StartLevel(5);
            BoardPlay.Scene.CheatTakeMeDownToOne();
            BoardPlay.Arrange(new[] { 0, 5, 0 }, new[] { 1, 5, 0 }, new[] { 2, 4, 0 });
            UnityEngine.Random.InitState(3);
            BoardPlay.SwapAndSettle(2, 4, 2, 5);
            Assert.True(BoardPlay.RunUntilShown("Pre-Roulette Screen"));
            Host.Scenes.Run(90);
            Assert.True(BoardPlay.IsShown("item1"));

            Host.Commands.Click("Pre-Roulette Screen", "CloseButtonAction");
            Assert.True(BoardPlay.RunUntilShown("LoseScreen"));
            Assert.False(BoardPlay.Scene.IsLevelWon());
            Assert.Equal(5, PlayerProfile.GetInstance().GetLastUnlockedLevel());
        }

        // Out of moves on level 6, the lucky spin's free spin is stopped with the random seeded: seed 1 stops on
        // five more moves, seed 13 on a heart.
        static void SpinAndStop(int seed)
        {
            Host.Commands.Click("Pre-Roulette Screen", "LuckySpinButtonAction");
            Assert.True(BoardPlay.RunUntilShown("RouletteScreen", 300));
            Host.Commands.Click("RouletteScreen", "FreeSpinAction");
            Host.Scenes.Run(120);
            UnityEngine.Random.InitState(seed);
            Host.Commands.Click("RouletteScreen", "StopAction");
            Host.Scenes.Run(600);
        }

        // The spin won five moves: play goes on with the level's HUD.
        [Fact]
        public void LuckySpinWinningFiveMovesGoesOn()
        {
            BoardPlay.RunOutOfMoves();
            SpinAndStop(1);
            Assert.Equal(5, BoardPlay.Scene.GetRemainingMoves());

            Host.Commands.Click("RouletteScreen", "EndButtonAction");
            Assert.True(BoardPlay.RunUntilState(State.WaitForUserInput, 300));
            Host.Scenes.Run(120);
            Assert.False(BoardPlay.IsShown("Pre-Roulette Screen"));
            Assert.True(BoardPlay.Scene.UGuiHUD.IsDisplayed);
            BoardPlay.PlayOneMove();
            Assert.Equal(4, BoardPlay.Scene.GetRemainingMoves());
        }

        // The spin won a heart: the heart is the player's, and the level is lost.
        [Fact]
        public void LuckySpinWinningAHeartLosesTheLevel()
        {
            BoardPlay.RunOutOfMoves();
            int hearts = PlayerProfile.GetInstance().GetHearts();
            SpinAndStop(13);
            Assert.Equal(hearts + 1, PlayerProfile.GetInstance().GetHearts());
            Assert.Equal(0, BoardPlay.Scene.GetRemainingMoves());

            Host.Commands.Click("RouletteScreen", "EndButtonAction");
            Assert.True(BoardPlay.RunUntilShown("LoseScreen"));
            Assert.False(BoardPlay.Scene.IsLevelWon());
        }
    }
}
