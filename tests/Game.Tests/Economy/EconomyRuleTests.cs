using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The rules the economy jobs rest on: gold balance and its server reports, hearts, daily rewards,
    // achievements and quests.
    public class EconomyRuleTests : IClassFixture<EconomyMapFixture>
    {
        static PlayerProfile Profile { get { return PlayerProfile.GetInstance(); } }

        public EconomyRuleTests()
        {
            EconomyRun.Settle();
        }

        // ---- gold ----

        [Fact]
        public void SpendingMoreGoldThanHeldIsRefusedAndKeepsTheBalance()
        {
            int gold = Profile.GetGold();
            bool bought = true;

            DCPurchasingHelper.BuyHeart(gold + 1, 1, ok => bought = ok);

            Assert.False(bought);
            Assert.Equal(gold, Profile.GetGold());
        }

        [Fact]
        public void GoldReportsReachTheServerInOrder()
        {
            var account = EconomyRun.ServerAccount();
            int serverGold = account.Gold, bought = account.Bought.Count;

            Profile.AddGold(9, "test");
            DCPurchasingHelper.BuyUpgradeSpeedup(4, "PUFFER_FISH", ok => { });
            DCPurchasingHelper.BuyHeart(2, 1, ok => { });
            EngineHost.RunUntil(() => account.Bought.Count > bought, 300);
            EngineHost.RunFrames(30);

            Assert.Equal(serverGold + 9 - 4, account.Gold);
            Assert.Equal("heart", (string)account.Bought.Last()["itemType"]);
            var pending = (GoldTransactionList)typeof(GoldSyncController).GetField("pendingTransactions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PPLSDK.GoldStore.GoldSyncController);
            Assert.Equal(0, pending.Count);
        }

        // ---- hearts ----

        [Fact]
        public void HeartRegeneratesAfterTheCooldownUpToTheCap()
        {
            var hearts = UserItemHandler.GetInstance().Controller;
            Profile.DebugSetHearts(Profile.GetMaxHearts());
            hearts.UseHeart(1);
            Assert.False(hearts.UpdateHeart());

            hearts.MostRecentTimeStamp = hearts.MostRecentTimeStamp.AddSeconds(-PPLSDKConfig.inst.HeartCooldown);
            Assert.True(hearts.UpdateHeart());

            Assert.Equal(Profile.GetMaxHearts(), hearts.Hearts);
            Assert.False(hearts.UpdateHeart());
            Assert.False(hearts.AddHeart(1));
        }

        [Fact]
        public void HeartCapBoosterRaisesTheCap()
        {
            Profile.AddGold(GameConstants.COST_HEART_CAP_INCREASE_4, "test");
            EngineHost.RunFrames(30);
            int gold = Profile.GetGold();
            bool bought = false;

            DCPurchasingHelper.BuyBoostHeartMaxForMoreLovin(ok => bought = ok);

            Assert.True(bought);
            Assert.Equal(gold - GameConstants.COST_HEART_CAP_INCREASE_4, Profile.GetGold());
            Assert.Equal(PPLSDKConfig.inst.ExtraHeartSlot, Profile.GetMaxHearts());
        }

        // ---- daily rewards ----

        [Theory]
        [InlineData(1, true, false, 3)]
        [InlineData(2, true, true, 4)]   // the missed day is over too: the current day is the one after it
        [InlineData(4, true, false, 0)]
        [InlineData(0, false, false, 3)]
        public void DailyRewardDependsOnDaysSinceTheLastLogin(int daysAgo, bool available, bool catchUp, int countAfter)
        {
            var rewards = DailyRewardsManager.Instance;
            rewards.Reset();
            for (int i = 0; i < 3; i++) Profile.ProgressDailyRewards();
            EconomyRun.SetLastLogin(daysAgo);

            Assert.Equal(available, rewards.CheckDailyRewards());
            Assert.Equal(catchUp, rewards.HasCatchUp);
            Assert.Equal(countAfter, Profile.GetPlayerRewardCount());
        }

        [Fact]
        public void DailyRewardsRunDayOneToTheLastAndStartAgain()
        {
            var rewards = DailyRewardsManager.Instance;
            rewards.Reset();
            int pearls = Profile.Pearls;
            var days = new List<int>();

            for (int i = 0; i < rewards.TotalRewards; i++)
                days.Add(rewards.ClaimDailyReward().dayOfReward);

            Assert.Equal(Enumerable.Range(1, rewards.TotalRewards), days);
            Assert.Equal(1, rewards.CurrentDay);
            int pearlDays = Enumerable.Range(1, rewards.TotalRewards).Select(rewards.GetRewardForDay)
                .Where(r => r.rewardType == REWARD_TYPE.PEARL).Sum(r => r.amtOfReward);
            Assert.Equal(pearls + pearlDays, Profile.Pearls);
        }

        // Mend at DailyRewardsManager.cs:327: a gold reward was logged as a pearl gain.
        [Fact]
        public void GoldDailyRewardIsLoggedAsGoldGain()
        {
            var rewards = DailyRewardsManager.Instance;
            rewards.Reset();
            Assert.Equal(REWARD_TYPE.GOLD, rewards.GetRewardForDay(1).rewardType);

            var log = GameRun.CaptureLog(() => rewards.ClaimDailyReward());

            Assert.Contains(log, l => l.StartsWith("Analytics event 410_GoldGain") && l.Contains("source=DailyReward"));
            Assert.DoesNotContain(log, l => l.StartsWith("Analytics event 408_PearlGain"));
        }

        // ---- achievements ----

        [Fact]
        public void AchievementProgressIsClampedAndUnknownOnesFail()
        {
            var center = IxrarexGameCenter.Instance;
            center.ResetAllAchievementsLocally();
            LocalAchievement a = null;
            bool unknown = true;

            center.IncrementProgress("ACHIEVEMENT_SUPERSTAR", 15, (ok, got) => a = got);
            Assert.False(a.IsAchieved());
            center.IncrementProgress("ACHIEVEMENT_SUPERSTAR", 15, (ok, got) => a = got);
            center.ReportProgress("NO_SUCH_ACHIEVEMENT", 1, (ok, got) => unknown = ok);

            Assert.True(a.IsAchieved());
            Assert.Equal(a.GetCounterLimit(), a.GetProgressCount());
            Assert.False(unknown);
        }

        [Fact]
        public void AnAchievementMadeAfterADeleteGetsALocalIdNoOtherHolds()
        {
            var directory = AchievementDirectory.Instance;
            var first = directory.CreateNewAchievementDescription();
            directory.CreateNewAchievementDescription();
            directory.DeleteAchievementDescription(first);
            directory.CreateNewAchievementDescription();

            var ids = Enumerable.Range(0, directory.GetCount()).Select(i => directory.GetDescriptionAt(i).GetLocalID()).ToList();
            Assert.Equal(ids.Distinct(), ids);
        }

        // ---- quests ----

        [Fact]
        public void DailyQuestPaysOnlyWhenCompleteAndOnlyOnce()
        {
            var quests = DCQuestManager.GetInstance();
            DCQuestData quest = quests.CurrentDailyQuest;
            foreach (string key in new[] { "DAILY_QUEST_LEVELS", "DAILY_QUEST_PEARLS", "DAILY_QUEST_CLAIMED" }) PlayerPrefs.SetInt(key, 0);
            int gold = Profile.GetGold();

            quests.TrackLevelCompletionPlease(1);
            quests.CompleteAndRewardDailyQuestPlease();
            Assert.Equal(gold, Profile.GetGold());

            for (int i = 1; i < quest.levelGoal; i++) quests.TrackLevelCompletionPlease(i + 1);
            Profile.Pearls += quest.pearlGoal;
            Assert.True(quests.IsDailyQuestComplete());
            quests.CompleteAndRewardDailyQuestPlease();
            quests.CompleteAndRewardDailyQuestPlease();

            Assert.Equal(gold + quest.goldReward, Profile.GetGold());
        }
    }
}
