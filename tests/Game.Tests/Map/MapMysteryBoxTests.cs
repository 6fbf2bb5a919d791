using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Job 6: a mystery box on the map, once its level is passed, gives its gold and pearls and is gone.
    public class MapMysteryBoxTests
    {
        [Fact]
        public void AnUnlockedBoxGivesItsRewardOnce()
        {
            GameRun.Returning(3);
            MapRun.SkipMapTutorials();
            int gold = PlayerProfile.GetInstance().GetGold();
            int pearls = PlayerProfile.GetInstance().Pearls;
            Assert.True(GameRun.IsActive("BOX_1/collectButton"));

            GameRun.Click("BOX_1", "Redeem", 120);

            Assert.Equal(gold + 2, PlayerProfile.GetInstance().GetGold());
            Assert.Equal(pearls + 3, PlayerProfile.GetInstance().Pearls);
            Assert.True(PlayerProfile.GetInstance().IsMysteryBoxRedeemed("BOX_1"));
            Assert.False(GameRun.IsActive("BOX_1/collectButton"));
        }
    }
}
