using Xunit;

namespace Game.Tests
{
    // Holiday events, as far as the program joins it: the start (PPLSDK.Init) builds the holiday reward
    // manager over the shipped campaigns (StreamingAssets/HolidayEventData.json). Nothing in the game asks it for a
    // reward and nothing syncs the server date, so no campaign is active and a redeem grants nothing.
    public class EconomyGapsHolidayTests
    {
        [Fact]
        public void StartLoadsTheShippedCampaignAndAnInactiveCampaignGrantsNothing()
        {
            GameRun.Boot();
            var holiday = PPLSDK.HolidayRewardManager;
            Assert.NotNull(holiday);

            var reward = Assert.Single(holiday.GetHolidayEventRewards("NewYear"));
            Assert.Equal(HolidayEventRewardManager.freeGold, reward.rewardType);
            Assert.Equal("01/01/2001", reward.date);
            Assert.False(holiday.IsCampaignActive("NewYear"));

            int gold = PlayerProfile.GetInstance().GetGold();
            bool answered = false;
            HolidayEventReward[] granted = null;
            holiday.RedeemHolidayRewards(reward.date, "NewYear", r => { granted = r; answered = true; });
            UnityEngine.EngineHost.RunFrames(30);

            Assert.True(answered);
            Assert.Null(granted);
            Assert.False(holiday.IsRewardRedeemed(reward));
            Assert.Equal(gold, PlayerProfile.GetInstance().GetGold());
        }
    }
}
