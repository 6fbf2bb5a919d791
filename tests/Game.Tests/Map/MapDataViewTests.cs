using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The shipped views and data that the map's jobs open or reach: markers, briefing, chapter select, gold store,
    // tutorial resets, dialogs, achievements, the hearts screen, the later levels' thresholds, map tutorials, star
    // goals, the holiday gold and the ninja squid's extra move.
    public class MapDataViewTests
    {
        static GameObject Find(string path)
        {
            return EngineHost.ActiveObjects().LastOrDefault(g => EngineHost.PathOf(g).EndsWith(path));
        }

        // A player past level 9 in chapter 2, on the map again in a new run of the game.
        static void BackInChapter2AfterLevel9()
        {
            string folder = GameRun.Returning(9, () =>
            {
                MapRun.SkipMapTutorials();
                PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = 2;
                MapRun.WonPastTheGate(9);
            });
            EngineHost.RunFrames(600);
        }

        // An open marker's button briefs its level; a locked marker hides its button, so a tap there opens
        // nothing, and it shows no stars or other views.
        [Fact]
        public void ALockedMarkerOpensNothingAndAnOpenOneIsBriefed()
        {
            GameRun.Returning(3, MapRun.SkipMapTutorials);

            Assert.StartsWith("no active object", Host.Commands.Click("Level4/levelMarkerView/button", "OnCubeClicked"));
            EngineHost.RunFrames(60);
            Assert.False(GameRun.IsActive("MapLevelBriefingScreen"));
            Assert.False(GameRun.IsActive("Level4/levelMarkerView/star1"));
            Assert.False(GameRun.IsActive("Level3/comingSoonView"));
            Assert.False(GameRun.IsActive("Level3/gateClosedView"));

            GameRun.Click("Level3/levelMarkerView/button", "OnCubeClicked");
            Assert.Equal(3, PlayerProfile.GetInstance().SelectedLevel);
            Assert.True(GameRun.IsActive("MapLevelBriefingScreen"));
        }

        // The briefing shows the level's stars and, to a player not signed in, the best score; a score level's
        // briefing shows its target score in the score panel, and another level's briefing after it does not.
        [Fact]
        public void TheBriefingShowsTheStarsAndTheSignedOutScore()
        {
            int score = 0;
            GameRun.Returning(3, () =>
            {
                MapRun.SkipMapTutorials();
                score = LevelDataManager.levelDataPack.First(l => l.id == 1).scoreTarget[1];
                UserProgressHandler.GetInstance().Controller.SetLevelHighScore(1, score);
            });
            GameRun.Click("Level1", "OnCubeClicked");

            float[] alpha = Enumerable.Range(1, 3).Select(i => Find("MapLevelBriefingScreen/stars/star" + i).GetComponent<Image>().color.a).ToArray();
            Assert.Equal(new[] { 1f, 1f, 0f }, alpha);
            Assert.Equal("" + score, Find("panelLoggedOut/playerScoreText").GetComponent<Text>().text);
            Assert.Equal("500", Find("panelScore/targetScore").GetComponent<Text>().text);
            GameRun.Click("MapLevelBriefingScreen", "OnCloseClicked");

            GameRun.Click("Level3", "OnCubeClicked");
            Assert.False(GameRun.IsActive("targetScore"));
        }

        // A collect level's briefing lists its objectives; the rescue level's briefing after it lists none and
        // shows its message and its fish in the rescue panel; another collect level's briefing after that shows
        // neither and lists its own objectives.
        [Fact]
        public void TheRescueMessageAndTheObjectivesShowOnlyInTheirLevelsBriefing()
        {
            GameRun.Returning(4, MapRun.SkipMapTutorials);
            GameRun.Click("Level2", "OnCubeClicked");
            Assert.Equal(new[] { "6", "6" }, ObjectiveCounts());
            GameRun.Click("MapLevelBriefingScreen", "OnCloseClicked");

            GameRun.Click("Level4", "OnCubeClicked");
            Assert.Empty(ObjectiveCounts());
            Assert.Equal("Rescue the fish!", Find("panelRescue/rescueLabel").GetComponent<Text>().text);
            Assert.True(GameRun.IsActive("panelRescue/rescueFishFishViewParent"));
            GameRun.Click("MapLevelBriefingScreen", "OnCloseClicked");

            GameRun.Click("Level3", "OnCubeClicked");
            Assert.False(GameRun.IsActive("rescueLabel"));
            Assert.False(GameRun.IsActive("rescueFishFishViewParent"));
            Assert.Equal(new[] { "4" }, ObjectiveCounts());
        }

        static string[] ObjectiveCounts()
        {
            return EngineHost.ActiveObjects().Where(g => g.name == "objectiveCount" && EngineHost.PathOf(g).Contains("MapLevelBriefingScreen/"))
                .Select(g => g.GetComponent<Text>().text).ToArray();
        }

        // Winning level 9 unlocks level 10, and at the next start the map asks for a rating; the
        // chapter's last marker is the coming-soon node after level 10, and tapping it opens nothing.
        [Fact]
        public void PastLevelNineTheRatingBoxComesAndTheLastMarkerIsComingSoon()
        {
            BackInChapter2AfterLevel9();

            Assert.Equal(10, PlayerProfile.GetInstance().GetLastUnlockedLevel());
            Assert.True(GameRun.IsActive("RateGameScreen"));
            GameRun.Click("RateGameScreen", "OnCloseClick");
            Assert.True(GameRun.IsActive("Markers/Level10/levelMarkerView"));
            Assert.True(GameRun.IsActive("Markers/ComingSoon/comingSoonView"));

            GameRun.Click("ComingSoon", "OnCubeClicked");
            Assert.False(GameRun.IsActive("MapLevelBriefingScreen"));
        }

        // Chapter select has a button per chapter; back in chapter 1 past level 7, the shipwreck offers
        // its build button and not its construction timer.
        [Fact]
        public void ChapterSelectGoesBackToTheShipwrecksBuildButton()
        {
            BackInChapter2AfterLevel9();
            GameRun.Click("RateGameScreen", "OnCloseClick");
            GameRun.Click("MapHUD", "OpenChapterSelectScreen");
            Assert.Equal("2", Find("ChapterSelectScreen/Chapter2/chapterLabel").GetComponent<Text>().text);

            GameRun.Click("ChapterSelectScreen/Chapter1", "OnClick", 10);
            GameRun.Click("ChapterSelectScreen", "ConfirmChapterSelection", 600);

            Assert.True(GameRun.IsActive("map_ch1(Clone)/Markers/Level1"));
            Assert.True(GameRun.IsActive("SHIPWRECK_AREA_BuildView"));
            Assert.False(GameRun.IsActive("SHIPWRECK_AREA_ConstructionView"));
        }

        // The gold store lists the packs; the cheats window's tutorial resets list the tutorials.
        [Fact]
        public void GoldStoreAndTutorialResets()
        {
            GameRun.Returning(3, MapRun.SkipMapTutorials);

            GameRun.Click("MapHUD", "OnGoldClick");
            Assert.Equal("10", Find("goldShop/item1/goldValue").GetComponent<Text>().text);
            Assert.False(GameRun.IsActive("goldShop/item2"));
            GameRun.Click("GetGold", "CloseWindow");

            GameRun.Click("MapHUD", "OpenTutorialsScreen");
            Assert.True(GameRun.IsActive("TutorialControlWindow/panel/resets/OnStructureAffordable"));
            GameRun.Click("OnStructureAffordable", "OnResetCallback");
            Assert.False(PlayerProfile.GetInstance().IsTutorialComplete("OnStructureAffordable"));
            GameRun.Click("TutorialControlWindow", "CloseWindow");
        }

        // Buying a PUB slot short of gold says how much is missing; with the gold, it asks to confirm.
        [Fact]
        public void TheBubbleShopsDialogsOpen()
        {
            GameRun.Returning(3, MapRun.SkipMapTutorials);
            PlayerProfile.GetInstance().SpendGold(PlayerProfile.GetInstance().GetGold());
            var shop = (uBubbleShop)ViewHandler.Instance.Show("BubbleShop", false);
            EngineHost.RunFrames(30);

            shop.BuyExtraSlot();
            EngineHost.RunFrames(30);
            Assert.Equal("NOT ENOUGH GOLD!", Find("NotEnoughPopup/titleText").GetComponent<Text>().text);
            Assert.Equal("" + GameConstants.COST_PER_SLOT[0], Find("NotEnoughPopup/valueText").GetComponent<Text>().text);

            PlayerProfile.GetInstance().AddGold(GameConstants.COST_PER_SLOT[0], "Test");
            shop.BuyExtraSlot();
            EngineHost.RunFrames(30);
            Assert.Equal("Buy extra slot using gold?", Find("NotificationDialog/messageText").GetComponent<Text>().text);
        }

        // The achievements screen (from the debug build's view) lists one row per achievement and no other row.
        [Fact]
        public void TheAchievementsScreenHasARowPerAchievement()
        {
            GameRun.Returning(3, MapRun.SkipMapTutorials);
            GameRun.Click("DebugUIView", "OnAchievementsClicked");

            var rows = UnityEngine.Object.FindObjectsOfType<AchievementUIItem>();
            Assert.Equal(IxrarexGameCenter.Instance.GetAchievementList().Select(a => a.GetAchievementDescription().title).OrderBy(t => t),
                rows.Select(r => r.transform.Find("achievementTitleText").GetComponent<Text>().text).OrderBy(t => t));
        }

        // The hearts screen shows the player's gold and pearls: on the map through the map's status layer (its own
        // stays hidden, as the gold store's does there), in a level (a restart with no hearts left) on its own.
        [Fact]
        public void TheHeartsScreenShowsTheGoldAndThePearls()
        {
            GameRun.Returning(3, MapRun.SkipMapTutorials);
            EngineHost.RunUntil(() => !AdventureMapController.GetInstance().IsZooming, 900);
            EngineHost.RunFrames(120);   // the status layer's buttons answer half a second after the map is up
            PlayerProfile.GetInstance().DebugSetHearts(1);
            PlayerProfile.GetInstance().Pearls = 7;
            GameRun.Click("statusLayer", "OnGetHeartsClick");
            Assert.True(GameRun.IsActive("GetMoreHearts"));
            Assert.False(GameRun.IsActive("GetMoreHearts/statusLayer"));

            GameRun.Click("GetMoreHearts", "OnCloseClicked");
            GameRun.Click("Level1", "OnCubeClicked");
            GameRun.Click("MapLevelBriefingScreen", "OnPlayClicked", 0);
            BoardPlay.RunUntilState(DiggyCubesFlow.GameState.WaitForUserInput);
            GameRun.Click("InGameHUD", "OnPauseClicked");
            GameRun.Click("OptionScreen", "OnRestartButton");
            GameRun.Click("confirmOverlay", "OnConfirm");

            Assert.Equal("" + PlayerProfile.GetInstance().GetGold(), Find("GetMoreHearts/statusLayer/goldText").GetComponent<Text>().text);
            Assert.Equal("7", Find("GetMoreHearts/statusLayer/pearlText").GetComponent<Text>().text);
        }

        // At level 6 the map introduces the chest with its own tutorial, which shows the chest on the map of
        // level 6; and each map tutorial the map starts by id ships.
        [Fact]
        public void TheMapsTutorialsShip()
        {
            MapMysteryBoxTests.BackInChapter2AtLevel6(false);
            Assert.Equal("IntroduceChest", TutorialSystem.Instance.TutorialTarget);
            Assert.Equal(GameObject.Find("BOX_1").transform.position.x, GameObject.Find("cam_mapCam").transform.position.x, 2);
            Host.Commands.Tap(400, 300);
            EngineHost.RunFrames(120);
            Assert.True(PlayerProfile.GetInstance().IsTutorialComplete("IntroduceChest"));

            foreach (string id in new[] { "IntroduceBubblePedia", "BuyExtraMana", "BuyPUBThirdSlot" })
                Assert.NotNull(TutorialPool.Instance.GetMapTutorial(id));
        }

        // The shipped levels' stars reach the last star goal; the holiday campaign's gold reward gives
        // gold.
        [Fact]
        public void StarGoalsAreReachableAndTheHolidayGoldGivesGold()
        {
            GameRun.Returning(3, MapRun.SkipMapTutorials);
            IxrarexGameCenter.Instance.ResetAllAchievementsLocally();
            LocalAchievement rockstar = null;
            IxrarexGameCenter.Instance.ReportProgress("ACHIEVEMENT_ROCKSTAR", 3 * LevelDataManager.levelDataPack.Count, (ok, a) => rockstar = a);
            Assert.True(rockstar.IsAchieved());

            int gold = PlayerProfile.GetInstance().GetGold();
            int given = PPLSDK.GoldStore.RewardManager.RedeemReward("gold", 0);
            Assert.True(given > 0);
            Assert.Equal(gold + given, PlayerProfile.GetInstance().GetGold());
        }

        // The ninja squid's shuriken flies "+1" to the moves, and the level gives that move.
        [Fact]
        public void TheNinjaSquidGivesTheMoveItShows()
        {
            PubRun.OnMap("NINJA_SQUID");
            PubRun.Profile.SetMaxMana(5);   // it charges with 5
            PubRun.IntoLevel2();
            PubRun.SetMana(5);
            int moves = PubRun.Scene.GetRemainingMoves();

            PubRun.DragPub(0, PubRun.ScreenOf(2, 2));

            Assert.Equal(1, PubRun.View(0).NumberOfTimesUsed);
            Assert.Equal(moves + 1, PubRun.Scene.GetRemainingMoves());
        }
    }
}
