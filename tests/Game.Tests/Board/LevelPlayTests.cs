using System.Linq;
using UnityEngine;
using Xunit;
using State = DiggyCubesFlow.GameState;

namespace Game.Tests
{
    // Playing a level from the start: the moves left on the HUD and the lucky spin.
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
        public void LuckySpinStopsOnAPrizeAndGoesOn()
        {
            BoardPlay.StartLevel(6);
            BoardPlay.Scene.CheatTakeMeDownToOne();
            BoardPlay.Arrange(new[] { 0, 1, 0 });
            UnityEngine.Random.InitState(3);
            BoardPlay.SwapAndSettle(1, 2, 0, 2);
            Assert.True(BoardPlay.RunUntilShown("Pre-Roulette Screen"));
            Host.Scenes.Run(90);
            Host.Commands.Click("Pre-Roulette Screen", "LuckySpinButtonAction");
            Assert.True(BoardPlay.RunUntilShown("RouletteScreen", 300));
            int before = EngineHost.Errors.Count();

            Host.Commands.Click("RouletteScreen", "FreeSpinAction");
            Host.Scenes.Run(120);
            Host.Commands.Click("RouletteScreen", "StopAction");
            Host.Scenes.Run(600);

            string errors = string.Join("\n", EngineHost.Errors.Skip(before).Where(e => e.Contains("Exception")));
            Assert.True(errors.Length == 0, errors);
        }
    }
}
