/*
 * Runs at the end of a level: it stops particles, the tutorial and move blinking, and, unless the
 * scene is standalone, records the result, grants win rewards, sends analytics and shows the
 * results screen. In standalone mode OnUpdate saves stats and restarts the scene; otherwise it
 * keeps returning the current state. Dispose clears three static scene flags.
 */
using UnityEngine;

public class DCEndGameState : DCBaseState {
    public DCEndGameState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {

    }

    public override void OnEnter(GameFlow.State fromState) {
        base.OnEnter(fromState);

        ParticleManager.Instance.StopAllParticles();
        TutorialSystem.Instance.EndTutorial();
        gameScene.UGuiHUD.StopBlinkingMoves();

        if(!DiggyCubesGameScene.Instance.StandAlone) {
            LogEndGameDataAndAnalytics();
        }
    }

    private void LogEndGameDataAndAnalytics() {
        int level = PlayerProfile.GetInstance().SelectedLevel;
        bool win = gameScene.IsLevelWon();

		// Sends one pet-action event per HUD view that has a gachapon, with its id and use count.
		for (int i = 0; i < gameScene.UGuiHUD.GachaponViewCount (); i++) {
			if (gameScene.UGuiHUD.GetGachaponView (i).Gachapon != null) {
				uGachaponView gacha = gameScene.UGuiHUD.GetGachaponView (i);
				AnalyticsManager.GetInstance().GetAnalytics().DCPetActionEvent(gacha.Gachapon.GachaponId, gacha.NumberOfTimesUsed);
			}
		}

        if (win) {
			
            DCQuestManager.GetInstance().TrackLevelCompletionPlease(level);
            
            PlayerProfile.GetInstance().SetHighScoreForCurrentLevelBeingPlayed(DiggyCubesGameScene.Instance.DCGameStats.Score);
            PlayerProfile.GetInstance().UnlockNextlevel();
            // SelectedLevel is read again after UnlockNextlevel, so the tutorial keys use whatever
            // it holds at that point.
            int currLevel = PlayerProfile.GetInstance().SelectedLevel;
            TutorialSystem.Instance.SetTutorialComplete(TutorialType.LEVEL, currLevel.ToString(), "Level_" + currLevel);
            TutorialSystem.Instance.SetTutorialComplete(TutorialType.EVENT, "OnGachaFilledAtLevel" + currLevel, "OnGachaFilledAtLevel" + currLevel);

            TutorialSystem.Instance.SetTutorialComplete(TutorialType.EVENT, "OnTutorialCompleteLevel" + currLevel, "OnTutorialCompleteLevel" + currLevel);

            if(!gameScene.StandAlone) {
                // A win grants one heart, except in standalone mode.
                UserItemHandler.GetInstance().Controller.AddHeart(1);
            }

            AnalyticsManager.GetInstance().GetAnalytics().DCLevelSuccess(gameScene);
        } else {
            AnalyticsManager.GetInstance().GetAnalytics().DCLevelFailed(gameScene);
        }

        AnalyticsManager.GetInstance().GetAnalytics().NumberOfObjectivesEvent();
        AnalyticsManager.GetInstance().GetAnalytics().NumberOfObjectivesCollected();

        if(!gameScene.StandAlone) {
            if(win) {
                DCSoundManager.GetInstance().PlayMomentaryBgmOverCurrentBgm("BGMSuccess");
                DCSoundManager.GetInstance().PlaySfx("WinScreen");
                // The results screen and the friend check wait for the win commendation to finish
                // through its callback.
                gameScene.CommendationMngr.PlayCommendation(CommendationManager.CommendationType.LevelWin, null,
                    delegate() {
                        gameScene.ShowResults(true);
                        // Should be called after showing results
                        CheckIfPlayerWnetAheadOfFriend();
                    },
                    null);
            } else {
                gameScene.ShowResults(false);
                // A loss with no hearts left also sends a heart-out event.
                if (UserItemHandler.GetInstance ().Controller.Hearts == 0) {
				    AnalyticsManager.GetInstance().GetAnalytics().HeartOut();
			    }
            }
        }

		// Integer average of cubes per collection, for example 47 / 5 = 9. When collectionCount is
		// 0, the division throws and the catch reports 0.
		int avgnumThing = 0;
		try
        {
            avgnumThing = gameScene.totalCubesOnCollect / gameScene.collectionCount;
        }
		catch(System.Exception)
		{
			avgnumThing = 0;
		}

        AnalyticsManager.GetInstance().GetAnalytics().DCGameCubesOnCollect(avgnumThing);

    }

    private void OnCloseClicked() {
        gameScene.ShowResults(false);
    }

    public override GameFlow.State OnUpdate() {
        // Standalone play restarts straight away; otherwise the state stays current until
        // something else moves the flow.
        if(gameScene.StandAlone) {
            gameScene.VPSaveStats();
            gameScene.Restart();
            return null;
        }
        return GetGameFlow().CurrentState;
    }

    public override void OnExit () {
    }

    public override void Dispose () {
        // Clears the static scene flags so they do not carry into the next game.
        DiggyCubesGameScene.winFromCheatsQQQ  = false;
        DiggyCubesGameScene.loseFromCheatsQQQ = false;
        DiggyCubesGameScene.goToMovesCompensationQQQ = false;
        base.Dispose();
    }

    /// <summary>
    /// Runs only for a logged-in player on their first play of this level. It takes the last
    /// friend-progress entry for this level and reports a surpass for each social id listed there.
    /// </summary>
    private void CheckIfPlayerWnetAheadOfFriend()
    {
        if (!PPLSDK.IsLoggedIn)
        {
            return;
        }
        int playCount = UserProgressHandler.GetInstance().Controller.GetLevelPlayCount(PlayerProfile.GetInstance().SelectedLevel);

        if (playCount > 1)
        {
            return;
        }
        FriendProgressList friendList = PPLSDK.FriendStore.GetFriendProgressList();
        int friendCount = friendList.Count;
        int thisLevel = PlayerProfile.GetInstance().SelectedLevel;
        FriendProgress thisFriend = null;
        for (int i = 0; i < friendCount; i++)
        {
            FriendProgress mFriend = friendList[i];
            if (mFriend.LevelId == thisLevel)
            {
                thisFriend = mFriend;
            }
        }
        if (thisFriend != null)
        {
            string[] socialIDs = thisFriend.FriendSocialIds;
            foreach (string sid in socialIDs)
            {
                FriendData data = PPLSDK.FriendStore.GetFriendDataBySocialId(sid);
                DCActivityFeedHelper.GetInstance().Surpass(data, thisLevel);
            }
        }
    }
}
