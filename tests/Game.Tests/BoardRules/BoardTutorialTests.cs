using System.Linq;
using UnityEngine;
using Xunit;
using State = DiggyCubesFlow.GameState;

namespace Game.Tests
{
    // A level's tutorial runs its actions and is stored as complete once the level is won.
    public class BoardTutorialTests
    {
        [Fact]
        public void LevelTutorialRunsItsActionsAndIsStoredCompleteAfterTheWin()
        {
            // Level 2's tutorial: a message closed by a tap, then one closed by a match.
            BoardPlay.StartLevel(2);
            var tutorial = TutorialSystem.Instance;
            Assert.True(tutorial.IsInTutorial);
            Assert.Equal("Level_2", tutorial.TutorialTarget);
            Assert.Contains("Match red and blue cubes to collect them.", GameRun.ScreenTexts());

            Host.Commands.Tap(400, 300);
            Host.Scenes.Run(30);
            Assert.Equal(ActionClose.MATCH, tutorial.GetLastAction);
            Assert.Contains("Make a match to start collecting them before your moves run out.", GameRun.ScreenTexts());

            // Each move a colour bomb takes the red (kind 0) or the blue (kind 1) cubes; the first ends the tutorial.
            UnityEngine.Random.InitState(3);
            for (int i = 0; i < 8 && BoardPlay.State == State.WaitForUserInput; i++)
            {
                BoardPlay.Arrange(new[] { 1, 2, i % 2 });
                BoardPlay.CubeAt(2, 2).SetCubeStatus(CubeStatus.BombColor, false);
                BoardPlay.SwapAndSettle(2, 2, 1, 2);
                Assert.False(tutorial.IsInTutorial);
                if (BoardPlay.State == State.WaitForUserInput) Assert.False(PlayerProfile.GetInstance().IsTutorialComplete("Level_2"));
            }

            Assert.True(BoardPlay.RunUntilShown("WinScreen", 3600));
            Assert.True(BoardPlay.Scene.IsLevelWon());
            Assert.True(PlayerProfile.GetInstance().IsTutorialComplete("Level_2"));
        }
        // A win at a level with an event tutorial (level 4's "OnGachaFilledAtLevel4") stores it complete and goes on
        // with the rest of the win: the heart the level took is given back. Till its event no part of the tutorial shows.
        // (Fails without the mend at TutorialSystem.cs:383, which read an event's target as a level number and threw.)
        [Fact]
        public void AWinStoresTheLevelsEventTutorialCompleteAndRefundsTheHeart()
        {
            BoardPlay.StartLevel(4);
            Assert.DoesNotContain(new[] { "dim", "speakerBubble", "textBubble", "handTapAnimation", "dragGO", "dragArrow" }, p => GameRun.IsActive("TutorialSystem/" + p));
            int hearts = UserItemHandler.GetInstance().Controller.Hearts;

            // The in-game cheats' win.
            DiggyCubesGameScene.winFromCheatsQQQ = true;

            Assert.True(BoardPlay.RunUntilShown("WinScreen", 3600));
            Assert.True(PlayerProfile.GetInstance().IsTutorialComplete("OnGachaFilledAtLevel4"));
            Assert.Equal(hearts + 1, UserItemHandler.GetInstance().Controller.Hearts);
        }
    }
}
