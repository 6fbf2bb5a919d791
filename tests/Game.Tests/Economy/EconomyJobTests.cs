using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // One returning player on the map, shared by the economy tests.
    public class EconomyMapFixture
    {
        public readonly string Folder;
        public EconomyMapFixture() { Folder = GameRun.Returning(4); EconomyRun.Settle(); }
    }

    // A job each: gold store, hearts, daily rewards, achievements, quests, rewards.
    public class EconomyJobTests : IClassFixture<EconomyMapFixture>
    {
        static PlayerProfile Profile { get { return PlayerProfile.GetInstance(); } }

        static T Screen<T>(string name) where T : class
        {
            return uGUIScreenManager.GetInstance().GetLoadedScreenInstance(name) as T;
        }

        public EconomyJobTests()
        {
            EconomyRun.Settle();
        }

        [Fact]
        public void GoldStoreBuyWithRealMoneyEndsUnpaid()
        {
            int gold = Profile.GetGold();
            Host.Commands.Click("statusLayer", "OnGoldClick");
            EngineHost.RunFrames(60);
            var store = Screen<uGetGoldScreen>("GetGold");
            Assert.True(store != null && store.IsDisplayed, "the gold store opens from the gold counter");

            store.OnBuyClicked(PPLSDK.GoldStore.GetProducts().Count - 1);
            EngineHost.RunFrames(60);

            Assert.Equal(gold, Profile.GetGold());
            Assert.True(store.IsDisplayed, "an unpaid purchase leaves the store open");
            store.CloseWindow();
        }

        [Fact]
        public void HeartsRefillWithGold()
        {
            Profile.AddGold(20, "test");
            EngineHost.RunFrames(30);
            Profile.DebugSetHearts(2);
            int gold = Profile.GetGold(), max = Profile.GetMaxHearts();
            Host.Commands.Click("statusLayer", "OnGetHeartsClick");
            EngineHost.RunFrames(60);
            var hearts = Screen<uGetHeartScreen>("GetMoreHearts");
            Assert.True(hearts != null && hearts.IsDisplayed, "the hearts screen opens from the heart counter");

            hearts.OnFullHeartClick();
            EngineHost.RunFrames(120);

            Assert.Equal(max, Profile.GetHearts());
            Assert.Equal(gold - (max - 2) * GameConstants.COST_PER_HEART_REFILL, Profile.GetGold());
        }

        [Fact]
        public void DailyRewardClaimedOnTheNextDay()
        {
            DailyRewardsManager.Instance.Reset();
            EconomyRun.SetLastLogin(1);
            int gold = Profile.GetGold();
            EconomyRun.ReloadMap();
            Assert.True(ViewHandler.Instance.IsViewActive("DailyRewardsScreen"), "the daily rewards show on the first map of a new day");

            Host.Commands.Click("Day1/claimButton", "OnClaimed");
            EngineHost.RunFrames(60);

            Assert.Equal(gold + DailyRewardsManager.Instance.GetRewardForDay(1).amtOfReward, Profile.GetGold());
            Assert.Equal(2, DailyRewardsManager.Instance.CurrentDay);
        }

        // Days 1 and 2 claimed, day 3 missed: the next map offers the missed day, the one before the current day, for
        // its catch-up price. Short of gold it is refused; paid, it gives day 3's reward once, and day 5 is next.
        [Fact]
        public void DailyRewardMissedDayIsCaughtUpForGold()
        {
            var rewards = DailyRewardsManager.Instance;
            rewards.Reset();
            Profile.ProgressDailyRewards();
            Profile.ProgressDailyRewards();
            EconomyRun.SetLastLogin(2);
            Profile.SpendGold(Profile.GetGold());
            EconomyRun.ReloadMap();
            Assert.True(GameRun.IsActive("Day3/catchUpButton"));
            Assert.Equal(1, EngineHost.ActiveObjects().Count(g => g.name == "catchUpButton"));
            int cost = rewards.CatchUpCost;

            GameRun.Click("Day3/catchUpButton", "OnCatchUp");
            Assert.True(rewards.HasCatchUp && GameRun.IsActive("Day3/catchUpButton"));
            Assert.Equal(0, Profile.GetGold());

            Profile.AddGold(cost, "test");
            GameRun.Click("Day3/catchUpButton", "OnCatchUp");
            Assert.False(ViewHandler.Instance.IsViewActive("DailyRewardsScreen"));
            Assert.Equal(rewards.GetRewardForDay(3).amtOfReward, Profile.GetGold());

            Assert.Equal(5, rewards.CurrentDay);
        }

        // Day 1 left unclaimed and a day missed: no streak to catch up (no catch-up on any day), the claim starts again from day 1.
        [Fact]
        public void DailyRewardFirstDayMissedStartsAgainFromDayOne()
        {
            DailyRewardsManager.Instance.Reset();
            EconomyRun.SetLastLogin(2);
            int gold = Profile.GetGold();
            EconomyRun.ReloadMap();
            Assert.DoesNotContain(EngineHost.ActiveObjects(), g => g.name == "catchUpButton");

            GameRun.Click("Day1/claimButton", "OnClaimed");
            Assert.False(ViewHandler.Instance.IsViewActive("DailyRewardsScreen"));
            Assert.Equal(gold + DailyRewardsManager.Instance.GetRewardForDay(1).amtOfReward, Profile.GetGold());
            Assert.Equal(2, DailyRewardsManager.Instance.CurrentDay);
        }

        [Fact]
        public void AchievementCompletedThenClaimed()
        {
            const string id = "ACHIEVEMENT_ALL_STAR";
            IxrarexGameCenter.Instance.ResetAllAchievementsLocally();
            LocalAchievement done = null;
            IxrarexGameCenter.Instance.ReportProgress(id, 30, (ok, a) => done = a);
            Assert.True(done != null && done.IsAchieved());
            int gold = Profile.GetGold();

            ViewHandler.Instance.Show("AchievementsScreen");
            EngineHost.RunFrames(60);
            var shown = typeof(AchievementUIItem).GetField("localAchievement", BindingFlags.Instance | BindingFlags.NonPublic);
            var item = UnityEngine.Object.FindObjectsOfType<AchievementUIItem>()
                .First(i => shown.GetValue(i) is LocalAchievement a && a.GetLocalID() == id);
            item.OnClaimRewardClicked();
            EngineHost.RunFrames(120);

            Assert.Equal(gold + 5, Profile.GetGold());
            Assert.Contains(id, Profile.GetAchievementsClaimed());
            ViewHandler.Instance.FindActiveView("AchievementsScreen").Hide();
        }

        [Fact]
        public void DailyQuestCompletedThenClaimed()
        {
            DCQuestData quest = DCQuestManager.GetInstance().CurrentDailyQuest;
            PlayerPrefs.SetInt("DAILY_QUEST_CLAIMED", 0);
            for (int i = 0; i < quest.levelGoal; i++) DCQuestManager.GetInstance().TrackLevelCompletionPlease(i + 1);
            Profile.Pearls += quest.pearlGoal;
            int gold = Profile.GetGold(), pearls = Profile.Pearls;

            Host.Commands.Click("MapHUD", "OpenQuestScreen");
            EngineHost.RunFrames(60);
            var screen = Screen<DCQuestScreen>("QuestScreen");
            Assert.True(screen != null && screen.IsDisplayed, "the quest screen opens from the map");
            screen.GoToDailyQuests();
            UnityEngine.Object.FindObjectsOfType<DCDailyQuestsTab>().First().ClaimReward();
            EngineHost.RunFrames(60);

            Assert.Equal(gold + quest.goldReward, Profile.GetGold());
            Assert.Equal(pearls + quest.pearlReward, Profile.Pearls);
        }

        [Fact]
        public void ThreeStarsRewardOncePerLevel()
        {
            int gold = Profile.GetGold();
            var rewards = PPLSDK.GoldStore.RewardManager;

            int first = rewards.RedeemReward("threeStars", 3);
            int again = rewards.RedeemReward("threeStars", 3);
            int other = rewards.RedeemReward("threeStars", 4);
            EngineHost.RunFrames(60);

            Assert.True(first > 0);
            Assert.Equal(0, again);
            Assert.Equal(first, other);
            Assert.Equal(gold + first + other, Profile.GetGold());
        }
    }
}
