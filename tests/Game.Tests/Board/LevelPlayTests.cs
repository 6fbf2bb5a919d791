using System.Linq;
using UnityEngine;
using Xunit;
using State = DiggyCubesFlow.GameState;

namespace Game.Tests
{
    // Playing a level from the start: the moves left on the HUD.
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
    }
}
