using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Job 14 (tutorials): a map tutorial starts by itself, shows its action, ends on a tap and is stored as complete.
    public class TutorialTests
    {
        [Fact]
        public void MapTutorialRunsItsActionAndIsStoredCompleteOnATap()
        {
            // A returning player with the pearls to build the wreck (unlocked at level 3).
            GameRun.Returning(3, () => PlayerProfile.GetInstance().Pearls = 10);
            Assert.Equal("AdventureMap_BC2", EngineHost.CurrentScene);
            Assert.True(EngineHost.RunUntil(() => TutorialSystem.Instance.IsInTutorial, 600));
            Assert.Equal("OnStructureAffordable", TutorialSystem.Instance.TutorialTarget);
            Assert.Contains(GameRun.ScreenTexts(), t => t.Contains("enough pearls to build"));
            Assert.False(PlayerProfile.GetInstance().IsTutorialComplete("OnStructureAffordable"));

            Host.Commands.Tap(400, 300);
            EngineHost.RunFrames(30);

            Assert.False(TutorialSystem.Instance.IsInTutorial);
            Assert.True(PlayerProfile.GetInstance().IsTutorialComplete("OnStructureAffordable"));
        }
    }
}
