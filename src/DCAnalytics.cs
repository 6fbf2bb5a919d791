/*
 * Turns game, store and ad actions into named analytics events. Each public method builds a
 * string-to-string parameter map from getDefaultParameters, adds its own keys and hands it to
 * AnalyticsCenter. Some events also go to DCAnalyticsEventLogger, and the ad-tracking methods call
 * AdsEventCenter instead. DCPlayLevel has to run when a level is launched, because it stores the
 * level number and objective type in _lastLevelStarted and _lastLevelType, and many later
 * gameplay, store and objective events read them for LevelNumber, LevelType and percent-complete
 * math. The public lastScreenType is set from outside and copied into FromScreen by several
 * events. Once-only logging uses three stores: PersistentStorage keys for a level's first play and
 * first success, PlayerPrefs keys for the numbered funnel events, and an in-memory flag for
 * FirstAction.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCAnalytics : Analytics
{
	//name of the objectives, which has to be the same as the LevelObjectiveType but can be translated
	private const string BEAT_SCORE = "Beat Score";
	/// <summary>
	/// These strings are both sent as the LevelType value and compared by value in
	/// DeterminePercentCompletion and NumberOfObjectivesCollected, so changing one changes the
	/// reported text and which branch that level type takes.
	/// </summary>
	private const string COLLECT_CUBE = "Collect Target Cubes";
	private const string DROP_LITTER = "Drop Litters To Whirlpool";
	private const string COLLECT_TARGET_TILES = "Collect Target Tiles";
	private const string RESCUE_FISH = "Rescue Fish";
		
	/// <summary>
	/// Maps each bomb CubeStatus to the text sent as ActionID. Only the twelve bomb values filled
	/// in by the constructor are present, so GameBoardAction looks up a stored string instead of
	/// calling ToString on every board action.
	/// </summary>
	private Dictionary<CubeStatus, string> gameBoardActionTypePool;

	// Some event signatures require information about the previous screen that the user was on.
	public Analytics.ScreenType lastScreenType;

	// FirstAction logs only once per run.
	private bool hasLoggedFirstAction;

	// Constructor.
	public DCAnalytics() : base()
	{
		// Initialize the dictionary of game board action type names.
		this.gameBoardActionTypePool = new Dictionary<CubeStatus, string>();
		// Key and value come from the same enum member, so each ActionID equals the enum name; for
		// example, CubeStatus.BombCross gives "BombCross". A new bomb status must be added here,
		// or GameBoardAction throws KeyNotFoundException for it.
		this.gameBoardActionTypePool[CubeStatus.BombArea] = CubeStatus.BombArea.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombLineHorizontal] = CubeStatus.BombLineHorizontal.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombLineVertical] = CubeStatus.BombLineVertical.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombCross] = CubeStatus.BombCross.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombColor] = CubeStatus.BombColor.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombTripleLineClearHorizontal] = CubeStatus.BombTripleLineClearHorizontal.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombTripleLineClearVertical] = CubeStatus.BombTripleLineClearVertical.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombColorLineBombHorizontal] = CubeStatus.BombColorLineBombHorizontal.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombColorLineBombVertical] = CubeStatus.BombColorLineBombVertical.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombColorAreaBomb] = CubeStatus.BombColorAreaBomb.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombBoardClear] = CubeStatus.BombBoardClear.ToString();
		this.gameBoardActionTypePool[CubeStatus.BombDoubleAreaBomb] = CubeStatus.BombDoubleAreaBomb.ToString();
	}

	// Log the 001_PlayLevel event. Call this before launching the level.
	public void DCPlayLevel()
	{
		// Reads the level the player has chosen, so SelectedLevel must already point at the level
		// being launched when this is called.
		int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		RawDCLevelData rawDCLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(selectedLevel);
		// Gives one of the five objective constants for this level, or an empty string for any
		// other objective type.
		string levelType = DetermineLevelType(selectedLevel);
		int scorebronze = rawDCLevelData.scoreBronze; //used to be rankTreasure2
		// Must run before the SetStringIfNotExist call below. IsRetryingLevel checks whether the
		// same "001_PlayLevel" key exists, and once that call has created the key the check would
		// pass on every launch, including the very first.
		bool isRetryingLevel = IsRetryingLevel(selectedLevel);
        ScreenType screenType = this.lastScreenType;

		// Very crude way of determining if this is the first time the user is playing this level.
		bool isFirstTimePlayingLevel = PersistentStorage.SetStringIfNotExist("001_PlayLevel" + selectedLevel, string.Empty);

		// One map serves up to three events. Keys are removed before others are added, and
		// Dictionary.Add throws ArgumentException for a key already present, so any new key must
		// not clash with earlier ones or with those supplied by getDefaultParameters.
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(selectedLevel));
		eventParameters.Add("IsFirstTime", isFirstTimePlayingLevel.ToString());
		eventParameters.Add("MaxMana", PlayerProfile.GetInstance().GetMaxMana().ToString());
		eventParameters.Add("CurrentGold", PlayerProfile.GetInstance().GetGold().ToString());
		eventParameters.Add("CurrentPearls", PlayerProfile.GetInstance().Pearls.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("001_PlayLevel", eventParameters);

		// Now log the 002_RetryLevel event if applicable.
		eventParameters.Remove("IsFirstTime");
		// A retry needs the key to have existed before this launch, while first time needs this
		// launch to have created it. So at most one of 002 and 104 is logged per call, and 104
		// never carries FromScreen.
		if(isRetryingLevel)
		{
			// Any screen other than MapScreen is reported as LevelEndScreen, including screens
			// that are neither.
			eventParameters.Add("FromScreen", screenType == ScreenType.MapScreen? "MapScreen" : "LevelEndScreen");
			AnalyticsCenter.getInstance().logEventWithParameters("002_RetryLevel", eventParameters);
		}

		// Log the 104_LevelPlayedFirst event if applicable.
		if(isFirstTimePlayingLevel)
		{
			// Sent with the map minus IsFirstTime, that is LevelNumber, MaxMana, CurrentGold,
			// CurrentPearls and the defaults.
			AnalyticsCenter.getInstance().logEventWithParameters("104_LevelPlayFirst", eventParameters);
		}

		// Remember the current level type so that we can use it for events that happen during gameplay.
		this._lastLevelStarted = selectedLevel;
		// Until the next DCPlayLevel call, every later event that reads these fields reports this
		// level and type, even when fired from store or map screens.
		this._lastLevelType = levelType;
	}

	// Log the 101_LevelSuccess event.
	public void DCLevelSuccess(DiggyCubesGameScene dcGameScene)
	{

		int score = dcGameScene.DCGameStats.Score;
		int movesUsed = dcGameScene.movesUsedBeforeMovesComp;
		// A standalone scene reports a play count of 1 instead of asking UserProgressHandler for
		// the stored count.
		int levelPlayCount = dcGameScene.StandAlone ? 1 : UserProgressHandler.GetInstance().Controller.GetLevelPlayCount(this._lastLevelStarted);
		string[] equippedPubList = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();

		// r. 103_LevelPlayed
		Dictionary<string, string> eventParameters = getDefaultParameters();
		// LevelNumber comes from DCPlayLevel's stored level, not from SelectedLevel at this
		// moment. 103_LevelPlayed adds Result and a wallet snapshot to it, and the map is then
		// reused for 101.
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		eventParameters.Add("ManaGenerated", dcGameScene.TotalManaAccumulated.ToString());
		eventParameters.Add("Result", "Success");
		eventParameters.Add("MaxMana", PlayerProfile.GetInstance().GetMaxMana().ToString());
		eventParameters.Add("CurrentGold", PlayerProfile.GetInstance().GetGold().ToString());
        eventParameters.Add("CurrentPearls", PlayerProfile.GetInstance().Pearls.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("103_LevelPlayed", eventParameters);

		// s. 101_LevelSuccess
		eventParameters.Remove("Result");
		// Dropping Result and the wallet keys leaves LevelNumber, ManaGenerated and the defaults,
		// to which the fields specific to 101 are added.
		eventParameters.Remove("MaxMana");
		eventParameters.Remove("CurrentGold");
		eventParameters.Remove("CurrentPearls");
		// The type string stored by DCPlayLevel, for example "Rescue Fish", or an empty string for
		// other objective types.
		eventParameters.Add("LevelType", this._lastLevelType);
		eventParameters.Add("Score", score.ToString());
		eventParameters.Add("MovesUsed", movesUsed.ToString());
		eventParameters.Add("MoveConstraint", dcGameScene.levelData.movesAvailable.ToString());
		// Read from the profile at call time, so it reflects this win only if the stars were saved
		// before this method runs.
		eventParameters.Add("StarCount", PlayerProfile.GetInstance().GetStarsForLevel(this._lastLevelStarted).ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("101_LevelSuccess", eventParameters);

		// Log the 105_LevelFirstSuccess event if applicable.
		if (PersistentStorage.SetStringIfNotExist("LevelSuccessFirst_" + padZeroes(this._lastLevelStarted), string.Empty))
		{
			// The key "LevelSuccessFirst_" plus the padded level number is created on the first
			// win, so later wins skip this block. A fresh map is used here so that none of 101's
			// fields are carried into 105_LevelSuccessFirst.
			Dictionary<string, string> eventParametersLevelFIrstSuccess = getDefaultParameters();
			eventParametersLevelFIrstSuccess.Add("LevelNumber", padZeroes(this._lastLevelStarted));
			eventParametersLevelFIrstSuccess.Add("PlayCount", levelPlayCount.ToString());
			eventParametersLevelFIrstSuccess.Add("StarCount", PlayerProfile.GetInstance().GetStarsForLevel(this._lastLevelStarted).ToString());
			AnalyticsCenter.getInstance().logEventWithParameters("105_LevelSuccessFirst", eventParametersLevelFIrstSuccess);
		}
	}

	// Log the 102_LevelFailed event.
	public void DCLevelFailed(DiggyCubesGameScene dcGameScene)
	{

		int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		int score = dcGameScene.DCGameStats.Score;
		// Relies on _lastLevelType from DCPlayLevel to choose how completion is measured; the
		// returned fraction is already clamped to 0 to 1.
		float percentCompleted = DeterminePercentCompletion(dcGameScene);
		string[] equippedPubList = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();

		// r 103_LevelPlayed
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		eventParameters.Add("ManaGenerated", dcGameScene.TotalManaAccumulated.ToString());
		eventParameters.Add("Result", "Failure");
		eventParameters.Add("MaxMana", PlayerProfile.GetInstance().GetMaxMana().ToString());
		eventParameters.Add("CurrentGold", PlayerProfile.GetInstance().GetGold().ToString());
		eventParameters.Add("CurrentPearls", PlayerProfile.GetInstance().Pearls.ToString()); 
		AnalyticsCenter.getInstance().logEventWithParameters("103_LevelPlayed", eventParameters);

		// Unlike the success path, the failure event carries PercentComplete and Score but no
		// MovesUsed, MoveConstraint or StarCount.
		eventParameters.Remove("Result");
		eventParameters.Remove("MaxMana");
		eventParameters.Remove("CurrentGold");
		eventParameters.Remove("CurrentPearls");
		// Turned into a percentage without rounding; for example, 0.375 becomes "37.5", written
		// with the current culture's decimal separator.
		eventParameters.Add("PercentComplete", (percentCompleted * 100f).ToString());
		eventParameters.Add("LevelType", this._lastLevelType);
		eventParameters.Add("Score", score.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("102_LevelFailed", eventParameters);
	}

	// Log the 203_ViewGoldScreen event.
	public void DCViewScreen(ScreenType targetScreen, ScreenType fromScreen = Analytics.ScreenType.MapScreen)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("FromScreen", fromScreen.ToString());

		// Only GoldScreen produces an event; every other target falls to default and nothing is
		// logged, though the map is still built.
		switch(targetScreen)
		{
			case ScreenType.GoldScreen:
				AnalyticsCenter.getInstance().logEventWithParameters("203_ViewGoldScreen", eventParameters);
				break;
			default:
				break;
		}
	}

	// Log the 231_SelectGold_Pack_# event.
	public void DCSelectGold(int goldamount, string productID)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();

		eventParameters.Add("ProductID", productID);
		// The amount is part of the event name, so each pack size is a separate event; for
		// example, 500 gives "231_SelectGold_Pack_500".
		AnalyticsCenter.getInstance().logEventWithParameters("231_SelectGold_Pack_" + goldamount, eventParameters);
	}

	// Log viral action events, e.g. sharing and requesting.
	public void DCViralAction(DCViralActionType type)
	{
		// The enum name minus its prefix becomes the event name; for example,
		// Action_304_RequestHeart is logged as "304_RequestHeart".
		string eventName = type.ToString().Replace("Action_", string.Empty);
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, getDefaultParameters());		
	}

	// Log the 211_SelectRefillHeart event.
	public void DCSelectRefillHeart()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		// FromScreen is whatever lastScreenType holds now, so callers must update that field
		// before this call for it to name the current screen; the same holds for 212 and 213
		// below.
		eventParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("211_SelectRefillHeart", eventParameters);
	}

	// Log the 212_GetRefillHeart event.
	public void DCGetRefillHeart(int numHeartsFilled)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("HeartsFilled", numHeartsFilled.ToString());
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		eventParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("212_GetRefillHeart", eventParameters);
	}

	// Log the 213_SelectAddMove event.
	public void DCSelectAddMove()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		eventParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("213_SelectAddMove", eventParameters);
	}

	// Log the 121_GameCubesOnCollect event.
	public void DCGameCubesOnCollect(int avgCubesOnCollect)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		// The caller passes an average it has already worked out; it arrives and is reported as a
		// whole number.
		eventParameters.Add("CubeCount", avgCubesOnCollect.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("121_GameCubesOnCollect", eventParameters);
	}

	// Log the 310_FBLoginFirst and the 311_FBLogin event.
	public void DCFBLogin()
	{
		// This only reads the key and nothing in this method creates it, so 310 is logged on every
		// call while the key is missing, followed by 311 each time.
		if (!PersistentStorage.Exists("FBFirstTimeEver"))
		{
			AnalyticsCenter.getInstance().logEventWithParameters("310_FBLoginFirst", this.getDefaultParameters(), true, false);
		}

		AnalyticsCenter.getInstance().logEventWithParameters("311_FBLogin", this.getDefaultParameters(), true, false);
	}

	// Log the 312_FBLogout event.
	public void DCFBLogout()
	{
		AnalyticsCenter.getInstance().logEventWithParameters("312_FBLogout", this.getDefaultParameters(), true, false);
	}

	// Log the 314_FBLoginFailed event.
	public void FBLoginFailed()
	{
		Dictionary<string, string> eventParams = getDefaultParameters();

		eventParams.Add("FromScreen", lastScreenType.ToString());
		// The login and logout events pass true, false as the last two arguments, while this one
		// passes false, false.
		AnalyticsCenter.getInstance().logEventWithParameters("314_FBLoginFailed", eventParams, false, false);
	}

	// Log the GameBoardAction event. The string passed in must be gauranteed to never return null.
	public void GameBoardAction(CubeStatus bombType)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		// Throws KeyNotFoundException for any status the constructor did not add, so only the
		// twelve bomb statuses may be passed.
		eventParameters.Add("ActionID", this.gameBoardActionTypePool[bombType]);
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("120_GameBoardAction", eventParameters);
	}

	// Log the 011_Roulette event.
	public void Roulette(string spinFree, string spinGold, string acquireHeart, string acquirePlus5)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		// The four roulette values are passed through as the caller's strings without any checks.
		eventParameters.Add("SpinFree", spinFree);
		eventParameters.Add("SpinGold", spinGold);
		eventParameters.Add("AcquireHeart", acquireHeart);
		eventParameters.Add("AcquirePlus5", acquirePlus5);
		eventParameters.Add("AcquireResources", "None"); // This option seems stupid and useless, but it's here just in case there's a new item reward category.
		AnalyticsCenter.getInstance().logEventWithParameters("011_Roulette", eventParameters);
	}

	// Log the 012_Plus5Moves event.
	public void Plus5Moves(bool getPlus5MovesForFree, bool getPlus5MovesForGold)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		// bool.ToString writes these as "True" or "False".
		eventParameters.Add("GetPlus5MovesForFree", getPlus5MovesForFree.ToString());
		eventParameters.Add("GetPlus5MovesForGold", getPlus5MovesForGold.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("012_Plus5Moves", eventParameters);
	}

	// Log the 231_SelectGold_Pack_# event to keep track of selecting gold purchase packages.
	public void SelectGoldPack(string productID, int goldAmount)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("ProductID", productID);
		// Builds the same event as DCSelectGold, with the product ID first in the argument list.
		AnalyticsCenter.getInstance().logEventWithParameters("231_SelectGold_Pack_" + goldAmount.ToString(), eventParameters);		
	}

	// Log the 301_ViewMessages event.
	public void ViewMessages()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();

		// Carries only the default parameters; the same goes for 302, 303 and 307 below.
		AnalyticsCenter.getInstance().logEventWithParameters("301_ViewMessages", eventParameters);
	}

	// Log the 302_AcceptMessageAll event.
	public void AcceptMessageAll()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();

		AnalyticsCenter.getInstance().logEventWithParameters("302_AcceptMessageAll", eventParameters);
	}

	// Log the 303_AcceptMessageSome event.
	public void AcceptMessageSome()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();

		AnalyticsCenter.getInstance().logEventWithParameters("303_AcceptMessageSome", eventParameters);
	}

	// Log the 307_SendHeart event.
	public void SendHeart()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();

		AnalyticsCenter.getInstance().logEventWithParameters("307_SendHeart", eventParameters);
	}


	// Log the 400_CreateStructure and 400_DCCreateStructureEvent events.
	public void DCCreateStructureEvent(string pStructureId, int pGoldSpent, int pPearlSpent)
	{
		Dictionary<string, string> params1 = getDefaultParameters();
		params1.Add("BuildID", pStructureId);
		params1.Add("GoldSpent", pGoldSpent.ToString());
        params1.Add("PearlSpent", pPearlSpent.ToString());
        string eventName = "400_CreateStructure";
        AnalyticsCenter.getInstance().logEventWithParameters(eventName, params1);
		// Sent to DCAnalyticsEventLogger under the same name and with the same map as the
		// AnalyticsCenter call.
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, params1);
	}

	// Log the 401_StructureSpeedup event.
	public void DCStructureSpeedUpEvent(string pStructureId, float percentCompleteFloat, int goldSpent)
	{
		// An out-of-range value is reported but still sent; for example, 1.2 goes out as 120.
		if(percentCompleteFloat > 1.0f)
		{
			Debug.LogError("percentCompleteFloat of DCStructureSpeedUpEvent is greater than 1 at " + percentCompleteFloat);
		}
		// Turns the 0-to-1 fraction into a whole percentage; for example, 0.456 gives 45.6,
		// rounded to 46.
		int percentCompleteInt = Mathf.RoundToInt(percentCompleteFloat * 100f);

		Dictionary<string, string> params1 = getDefaultParameters();
		params1.Add("BuildID", pStructureId);
		params1.Add("PercentComplete", percentCompleteInt.ToString());
		params1.Add("GoldSpent", goldSpent.ToString());
		string eventName = "401_StructureSpeedup";
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, params1);
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, params1);
	}

	// Log the 402_PetAction event.
	public void DCPetActionEvent(string pPubId, int pTimesUsed)
	{
		Dictionary<string, string> params1 = getDefaultParameters();
		params1.Add("GachaID", pPubId);
		// GachaLevel is read from the profile when this runs, whereas DCPubUpgradeEvent takes the
		// level after the upgrade from its caller.
		params1.Add("GachaLevel", PlayerProfile.GetInstance().GetGachaponLevel(pPubId).ToString());
		params1.Add("TimesUsed", pTimesUsed.ToString());
		params1.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("402_PetAction", params1);
	}

	// Log the 405_PetSlots event.
	public void DCPubSlotPurchaseEvent(int slotNumber, int goldSpent)
	{
		Dictionary<string, string> params1 = getDefaultParameters();
		// The slot number is reported exactly as the caller gives it.
		params1.Add("SlotID", slotNumber.ToString());
		params1.Add("GoldSpent", goldSpent.ToString());
		params1.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("405_PetSlots", params1);
	}

	// Log the 403_PetUpgrade event.
	public void DCPubUpgradeEvent(string pPubId, int pPubLevelAfterUpgrade, int pGoldSpent, int pPearlSpent)
	{
		Dictionary<string, string> params1 = getDefaultParameters();
		params1.Add("GachaID", pPubId);
		params1.Add("GachaLevel", pPubLevelAfterUpgrade.ToString());
		params1.Add("GoldSpent", pGoldSpent.ToString());
		params1.Add("PearlSpent", pPearlSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("403_PetUpgrade", params1);
	}

	// Log the 407_PurchaseMana event.
	public void DCBuyManaCapUpgradeEvent(int manaSlotNumber, int pGoldSpent)
	{
		Dictionary<string, string> params1 = getDefaultParameters();
		params1.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		// The MaxMana key holds manaSlotNumber as passed in, not a value read from the profile.
		params1.Add("MaxMana", manaSlotNumber.ToString());
		params1.Add("GoldSpent", pGoldSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("407_PurchaseMana", params1);
	}

	// Log the 406_InstalfillMana event.
	public void DCInstaFillManaEvent(int pGoldSpent)
	{
		Dictionary<string, string> params1 = getDefaultParameters();
		params1.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		params1.Add("GoldSpent", pGoldSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("406_InstalfillMana", params1);
	}

	// Log the 404_Narrative event.
	public void DCNarrativeSkipEvent(string cutSceneId, int secondsBeforeSkipHappened)
	{
		Dictionary<string, string> params1 = getDefaultParameters();
		params1.Add("CutsceneID", cutSceneId);
		// TimeElapsed is the whole number of seconds given by the caller.
		params1.Add("TimeElapsed", secondsBeforeSkipHappened.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("404_Narrative", params1);
	}


	// Log the DailyRewards event: the day claimed, what it gave and whether it was bought back.
	public void DailyRewardsEvent(DailyRewardsData reward, bool catchUp)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		// A null reward still logs the event, carrying only catch_up and the defaults.
		if (reward != null)
		{
			eventParameters.Add("day", reward.dayOfReward.ToString());
			eventParameters.Add("type", reward.rewardType.ToString());
			eventParameters.Add("amount", reward.amtOfReward.ToString());
		}
		eventParameters.Add("catch_up", catchUp.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("DailyRewards", eventParameters);
	}

	// Log the AchievementCompleted event.
	public void CompletedAchievementEvent(LocalAchievement localAchievement)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		// localAchievement must not be null. Its GetLocalID result is sent under the same
		// AchievementID key that ClaimedAchievementEvent fills from a plain string.
		eventParameters.Add("AchievementID", localAchievement.GetLocalID());
		AnalyticsCenter.getInstance().logEventWithParameters("AchievementCompleted", eventParameters);
	}

	// Log the AchievementClaimed event.
	public void ClaimedAchievementEvent(string localId)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("AchievementID", localId);
		AnalyticsCenter.getInstance().logEventWithParameters("AchievementClaimed", eventParameters);
	}

	// Log the ViewAchievements event.
	public void ViewAchievementsEvent()
	{
		AnalyticsCenter.getInstance().logEventWithParameters("ViewAchievements", getDefaultParameters());
	}

	// Log the GameCenterTap event.
	public void GameCenterTapEvent()
	{
		AnalyticsCenter.getInstance().logEventWithParameters("GameCenterTap", getDefaultParameters());
	}

	// Log the OpenAppFresh event: the app was started anew.
	public void OpenAppFresh()
	{
		AnalyticsCenter.getInstance().logEventWithParameters("OpenAppFresh", getDefaultParameters());
	}

	// Log the FirstAction event: the first button the player presses after the app starts; later presses log nothing.
	public void FirstAction()
	{
		// The flag lives only in this instance and is never saved, unlike the funnel events'
		// PlayerPrefs keys, so a new DCAnalytics object logs FirstAction again.
		if (this.hasLoggedFirstAction)
		{
			return;
		}
		this.hasLoggedFirstAction = true;

		Dictionary<string, string> eventParameters = getDefaultParameters();
		// Records the screen lastScreenType names at the moment of this first press.
		eventParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("FirstAction", eventParameters);
	}

	// Log the HeartOut event: the player lost a level with no hearts left.
	public void HeartOut()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("HeartOut", eventParameters);
	}

	// Log the VisitLink event: the player opened an outside link from the given screen.
	public void VisitLink(ScreenType fromScreen)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("FromScreen", fromScreen.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("VisitLink", eventParameters);
	}

	// Log the GetGold event: a gold purchase went through and granted goldAmount.
	public void GetGold(int goldAmount, ScreenType fromScreen)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("GoldAmount", goldAmount.ToString());
		eventParameters.Add("FromScreen", fromScreen.ToString());
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		string eventName = "GetGold";
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, eventParameters);
		// GetGold also goes to DCAnalyticsEventLogger with the same name and map.
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, eventParameters);
	}

	/// <summary>
	/// Each member name is sent as the source value of 408_PearlGain, so renaming a member changes
	/// the reported data.
	/// </summary>
	public enum PearlSource
	{
		Chest,
		LevelObjective,
		Combo,
		DailyReward
	}

	// Log the 408_PearlGain event.
	public void PearlGain(int amount, PearlSource source, int balanceBefore)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		// bal_aft is computed here, not read from the profile; for example, 120 before and 30
		// gained gives 150.
		int balanceAfter = balanceBefore + amount;

		eventParameters.Add("amount", amount.ToString());
		eventParameters.Add("source", source.ToString());
		eventParameters.Add("bal_bef", balanceBefore.ToString());
		eventParameters.Add("bal_aft", balanceAfter.ToString());

		string eventName = "408_PearlGain";
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, eventParameters);
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, eventParameters);
	}

	// Log the 409_PearlLoss event.
	public void PearlLoss(int amount, string source, int balanceBefore)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		// For example, 120 before and 30 spent gives 90; nothing here stops the result from going
		// below zero.
		int balanceAfter = balanceBefore - amount;

		eventParameters.Add("amount", amount.ToString());
		// Calling ToString on a null source string throws NullReferenceException, whereas GoldLoss
		// adds its source directly.
		eventParameters.Add("source", source.ToString());
		eventParameters.Add("bal_bef", balanceBefore.ToString());
		eventParameters.Add("bal_aft", balanceAfter.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("409_PearlLoss", eventParameters);
	}

	/// <summary>
	/// Each member name is sent as the source value of 410_GoldGain, so renaming a member changes
	/// the reported data.
	/// </summary>
	public enum GoldSource
	{
		Chest,
		GoldStore,
		ThreeStars,
		FbLogin,
		DailyReward
	}

	// Log the 410_GoldGain event.
	public void GoldGain(int amount, GoldSource source, int balanceBefore)
	{
		// Same arithmetic as PearlGain, for example 200 before and 50 gained gives 250.
		int balanceAfter = balanceBefore + amount;
		Dictionary<string, string> eventParameters = getDefaultParameters();

		eventParameters.Add("amount", amount.ToString());
		eventParameters.Add("source", source.ToString());
		eventParameters.Add("bal_bef", balanceBefore.ToString());
		eventParameters.Add("bal_aft", balanceAfter.ToString());
		string eventName = "410_GoldGain";
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, eventParameters);
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, eventParameters);
	}

	// Log the 411_GoldLoss event.
	public void GoldLoss(int amount, string source, int balanceBefore)
	{
		int balanceAfter = balanceBefore - amount;
		Dictionary<string, string> eventParameters = getDefaultParameters();

		eventParameters.Add("amount", amount.ToString());
		eventParameters.Add("source", source);
		eventParameters.Add("bal_bef", balanceBefore.ToString());
		eventParameters.Add("bal_aft", balanceAfter.ToString());
		// Unlike the gain events, the two loss events are not passed to DCAnalyticsEventLogger.
		AnalyticsCenter.getInstance().logEventWithParameters("411_GoldLoss", eventParameters);
	}

	// Log the 412_ViewBubblepedia event.
	public void ViewBubblepedia()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		AnalyticsCenter.getInstance().logEventWithParameters("412_ViewBubblepedia", eventParameters);
	}

	// Log the 413_RateGame event.
	public void RateGame(bool isYes)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		string result = string.Empty;

		// Mapped to lowercase "yes" or "no" rather than bool.ToString's "True" or "False".
		if (isYes)
		{
			result = "yes";
		}
		else
		{
			result = "no";
		}
		eventParameters.Add("Result", result);
		AnalyticsCenter.getInstance().logEventWithParameters("413_RateGame", eventParameters);
	}

	// Log the 414_VideoRewards event.
	public void VideoAd(UnityAdsVideoRewardTypes rewardType)
	{
		string rewardTypeString = string.Empty;

		// Only the heart reward has a name. Any other type logs an error, and the event is still
		// sent with an empty RewardType.
		switch(rewardType)
		{
			case UnityAdsVideoRewardTypes.heart:
				rewardTypeString = "heart";
				break;
			default:
				Debug.LogError("VideoAd Flurry Event rewardType \"" + rewardType + "\" is invalid!");
				break;
		}

		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("RewardType", rewardTypeString);
		eventParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("414_VideoRewards", eventParameters);
	}

	public void ShareEvent(string shareType)
	{
	}

	// Log the 416_PetUpgradeSpeedUp event.
	public void PetUpgradeSpeedUp(string gachaId, float percentComplete, int goldSpent)
	{
		// Same range check and rounding as DCStructureSpeedUpEvent; a value above 1 is reported
		// but still sent, for example 1.05 as 105.
		if (percentComplete > 1)
		{
			Debug.LogError("percentComplete of PetUpgradeSpeedUp is greater than 1 at " + percentComplete);
		}
		int percentInt = Mathf.RoundToInt(percentComplete * 100f);
		Dictionary<string, string> params1 = getDefaultParameters();
		params1.Add("GachaID", gachaId);
		params1.Add("PercentComplete", percentInt.ToString());
		params1.Add("GoldSpent", goldSpent.ToString());
		params1.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		string eventName = "416_PetUpgradeSpeedup";
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, params1);
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, params1);
	}

	// Used by the dispatcher and corresponds to the 415_AppsFlyerUnityAdsVideoEvent event.
	public void AppsFlyerUnityAdsVideoEvent(UnityAdsZones zone)
	{
		string zoneName = string.Empty;
		// Only outOfHearts has a name. Any other zone is reported, and the custom event is still
		// sent with an empty suffix, giving "UnityAds_RewardedVideo_Displayed_".
		switch (zone)
		{
			case UnityAdsZones.outOfHearts:
				zoneName = "outOfHearts";
				break;
			default:
				Debug.LogError("AppsFlyerUnityAdsVideoEvent error. The zone " + zone.ToString() + " is undefined. Please report this to Morgan or Casey immediately.");
				break;
		}
		try
		{
			// Any exception from looking up the AppsFlyerAdsEventTracker or sending the event is
			// caught and only reported, so the caller carries on.
			AdsEventCenter.GetInstance().GetTracker<AppsFlyerAdsEventTracker>().CustomEvent("UnityAds_RewardedVideo_Displayed_" + zoneName);
		}
		catch (System.Exception)
		{
			Debug.LogError("AppsFlyerUnityAdsVideoEvent log error.");
		}
	}

	// Used by the dispatcher and corresponds to the 415_AppsFlyerUnityAdsVideoEvent event.
	public void AppsFlyerUnityAdsVideoFinishedEvent(UnityAdsZones zone)
	{
		string zoneName = string.Empty;
		switch (zone)
		{
			case UnityAdsZones.outOfHearts:
				zoneName = "outOfHearts";
				break;
			default:
				Debug.LogError("AppsFlyerUnityAdsVideoEvent error. The zone " + zone.ToString() + " is undefined. Please report this to Morgan or Casey immediately.");
				break;
		}
		try
		{
			// The parts are joined with no separator; for example, outOfHearts gives
			// "UnityAds_RewardedVideo_FinishedoutOfHearts".
			AdsEventCenter.GetInstance().GetTracker<AppsFlyerAdsEventTracker>().CustomEvent("UnityAds_RewardedVideo_Finished" + zoneName);
		}
		catch (System.Exception)
		{
			Debug.LogError("AppsFlyerUnityAdsVideoFinishedEvent log error.");
		}
	}

	// Used by the dispatcher and corresponds to the 420_AppsFlyerChartBoostEvent event.
	public void AppsFlyerChartBoostEvent()
	{
	}

	// Used by the AppsFlyer dispatcher.
	public void AppsFlyerFinishTutorialEvent()
	{
		// Forwards straight to AdsEventCenter with no parameters and no exception handling.
		AdsEventCenter.GetInstance().CompletedTutorial();
	}

	// Used by the AppsFlyer dispatcher.
	public void AppsFlyerFacebookLoginEvent()
	{
		try
		{
			AdsEventCenter.GetInstance().GetTracker<AppsFlyerAdsEventTracker>().FacebookLogin();
		}
		catch (System.Exception)
		{
			// The error is reported only when this is not a debug build; in debug builds the
			// exception is dropped without a message.
			if (!Debug.isDebugBuild)
			{
				Debug.LogError("Error logging AppsFlyer Facebook log in event.");
			}
		}
	}

	public void AppsFlyerGoldPurchaseEvent(string orderId, string productId, double price)
	{
		// Passes the order, product and price to AdsEventCenter; nothing is sent to
		// AnalyticsCenter here.
		AdsEventCenter.GetInstance().Purchase(orderId, productId, price);
	}

	// Log the 417_BuyMoreHearts event.
	public void BuyMoreHeartSlots(int goldSpent)
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		// HeartSlotID is the profile's maximum hearts at call time, so whether it includes the
		// slot just bought depends on whether the purchase was applied before this call.
		eventParameters.Add("HeartSlotID", PlayerProfile.GetInstance().GetMaxHearts().ToString());
        eventParameters.Add("GoldSpent", goldSpent.ToString());

        string eventName = "417_BuyMoreHearts";
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, eventParameters);
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, eventParameters);
	}

	// Log the 418_NumberOfObjectives event.
	public void NumberOfObjectivesEvent()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		eventParameters.Add("LevelType", this._lastLevelType);
		// Needs a live DiggyCubesGameScene.Instance; the count is the level data's total
		// objectives, whatever the level type.
		eventParameters.Add("ObjectiveCount", DiggyCubesGameScene.Instance.DCLevelDataProperty.GetTotalNumberOfObjectivesToCollect().ToString());
		string eventName = "418_NumberOfObjectives";
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, eventParameters);
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, eventParameters);
	}

	// Log the 419_NumberOfObjectivesCollected event.
	public void NumberOfObjectivesCollected()
	{
		Dictionary<string, string> eventParameters = getDefaultParameters();
		eventParameters.Add("LevelNumber", padZeroes(this._lastLevelStarted));
		eventParameters.Add("LevelType", this._lastLevelType);

		int objectivesCollected = 0;
		// Chooses the counter from the type string stored by DCPlayLevel: score for Beat Score,
		// collected cubes for cube, litter and fish levels, and collected objectives for target
		// tiles. An empty or unknown type leaves 0.
		if (this._lastLevelType == BEAT_SCORE)
		{
			// For score levels the reported value is the raw score, for example 4500, not a number
			// of objectives.
			objectivesCollected = DiggyCubesGameScene.Instance.DCGameStats.Score;
		}
		else if (this._lastLevelType == COLLECT_CUBE || this._lastLevelType == DROP_LITTER || this._lastLevelType == RESCUE_FISH)
		{
			objectivesCollected = DiggyCubesGameScene.Instance.DCGameStats.GetTotalNumberOfCollectedCubes();
		}
		else if ( this._lastLevelType == COLLECT_TARGET_TILES )
		{
			objectivesCollected = DiggyCubesGameScene.Instance.DCGameStats.GetTotalNumberOfCollectedObjectives();
		}

		eventParameters.Add("ObjectivesCollected", objectivesCollected.ToString());
		string eventName = "419_NumberOfObjectivesCollected";
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, eventParameters);
		DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, eventParameters);
	}

	// Log a funnel event and store a PlayerPref so that it never logs again.
	private void LogFunnelEvent(string eventName)
	{
		// The event name doubles as the PlayerPrefs key, so each funnel step is logged once until
		// PlayerPrefs is cleared; repeat calls only write a debug log.
		if (PlayerPrefs.HasKey(eventName))
		{
			Debug.Log("The Funnel Event " + eventName + " has already been called.");
		}
		else
		{
			// Log analytics event.
			PlayerPrefs.SetString(eventName, eventName);
			// The key is already written before the event is sent, so the step counts as done even
			// if a later call here throws.
			Dictionary<string, string> eventParameters = getDefaultParameters();
			AnalyticsCenter.getInstance().logEventWithParameters(eventName, eventParameters);
			DCAnalyticsEventLogger.LogAnalyticsEvent(eventName, eventParameters);
		}
	}


	// Log the FunnelStartBC event.
	public void FunnelStartBC()
	{
		// Funnel steps are numbered 500 through 541 in the order these methods appear, and each
		// method only passes its fixed name to LogFunnelEvent.
		LogFunnelEvent("500_StartBC");
	}

	// Log the FunnelLevel1Ready event.
	public void FunnelLevel1Ready()
	{
		LogFunnelEvent("501_Level1Ready");
	}

	// Log the FunnelLevel1Tutorial event.
	public void FunnelLevel1Tutorial()
	{
		LogFunnelEvent("502_Level1Tutorial");
	}

	// Log the FunnelLevel1Complete event.
	public void FunnelLevel1Complete()
	{
		LogFunnelEvent("503_Level1Complete");
	}

	// Log the FunnelLevel2Ready event.
	public void FunnelLevel2Ready()
	{
		LogFunnelEvent("504_Level2Ready");
	}

	// Log the FunnelLevel2Tutorial event.
	public void FunnelLevel2Tutorial()
	{
		LogFunnelEvent("505_Level2Tutorial");
	}

	// Log the FunnelLevel2Complete event.
	public void FunnelLevel2Complete()
	{
		LogFunnelEvent("506_Level2Complete");
	}

	// Log the FunnelIntroCutscene event.
	public void FunnelIntroCutscene()
	{
		LogFunnelEvent("507_IntroCutscene");
	}

	// Log the FunnelIntroCutsceneDone event.
	public void FunnelIntroCutsceneDone()
	{
		LogFunnelEvent("508_IntroCutsceneDone");
	}

	// Log the FunnelMapIntro event.
	public void FunnelMapIntro()
	{
		LogFunnelEvent("509_MapIntro");
	}

	// Log the FunnelLevel3Enter event.
	public void FunnelLevel3Enter()
	{
		LogFunnelEvent("510_Level3Enter");
	}

	// Log the FunnelLevel3Ready event.
	public void FunnelLevel3Ready()
	{
		LogFunnelEvent("511_Level3Ready");
	}

	// Log the FunnelLevel3Tutorial event.
	public void FunnelLevel3Tutorial()
	{
		LogFunnelEvent("512_Level3Tutorial");
	}

	// Log the FunnelLevel3Complete event.
	public void FunnelLevel3Complete()
	{
		LogFunnelEvent("513_Level3Complete");
	}

	// Log the FunnelLevel3ToMap event.
	public void FunnelLevel3ToMap()
	{
		LogFunnelEvent("514_Level3ToMap");
	}

	// Log the FunnelLevel4Enter event.
	public void FunnelLevel4Enter()
	{
		LogFunnelEvent("515_Level4Enter");
	}

	// Log the FunnelLevel4Ready event.
	public void FunnelLevel4Ready()
	{
		LogFunnelEvent("516_Level4Ready");
	}

	// Log the FunnelLevel4Tutorial event.
	public void FunnelLevel4Tutorial()
	{
		LogFunnelEvent("517_Level4Tutorial");
	}

	// Log the FunnelLevel4Complete event.
	public void FunnelLevel4Complete()
	{
		LogFunnelEvent("518_Level4Complete");
	}

	// Log the FunnelLevel4ToMap event.
	public void FunnelLevel4ToMap()
	{
		LogFunnelEvent("519_Level4ToMap");
	}

	// Log the FunnelLevel5Enter event.
	public void FunnelLevel5Enter()
	{
		LogFunnelEvent("520_Level5Enter");
	}

	// Log the FunnelLevel5Ready event.
	public void FunnelLevel5Ready()
	{
		LogFunnelEvent("521_Level5Ready");
	}

	// Log the FunnelLevel5Tutorial event.
	public void FunnelLevel5Tutorial()
	{
		LogFunnelEvent("522_Level5Tutorial");
	}

	// Log the FunnelLevel5Complete event.
	public void FunnelLevel5Complete()
	{
		LogFunnelEvent("523_Level5Complete");
	}

	// Log the FunnelLevel5ToMap event.
	public void FunnelLevel5ToMap()
	{
		LogFunnelEvent("524_Level5ToMap");
	}

	// Log the FunnelCollectTreasure event.
	public void FunnelCollectTreasure()
	{
		LogFunnelEvent("525_CollectTreasure");
	}

	// Log the FunnelLevel6Enter event.
	public void FunnelLevel6Enter()
	{
		LogFunnelEvent("526_Level6Enter");
	}

	// Log the FunnelLevel6Ready event.
	public void FunnelLevel6Ready()
	{
		LogFunnelEvent("527_Level6Ready");
	}

	// Log the FunnelLevel6Tutorial event.
	public void FunnelLevel6Tutorial()
	{
		LogFunnelEvent("528_Level6Tutorial");
	}

	// Log the FunnelLevel6Complete event.
	public void FunnelLevel6Complete()
	{
		LogFunnelEvent("529_Level6Complete");
	}

	// Log the FunnelLevel6ToMap event.
	public void FunnelLevel6ToMap()
	{
		LogFunnelEvent("530_Level6ToMap");
	}

	// Log the FunnelLevel7Enter event.
	public void FunnelLevel7Enter()
	{
		LogFunnelEvent("531_Level7Enter");
	}

	// Log the FunnelLevel7Ready event.
	public void FunnelLevel7Ready()
	{
		LogFunnelEvent("532_Level7Ready");
	}

	// Log the FunnelLevel7Tutorial event.
	public void FunnelLevel7Tutorial()
	{
		LogFunnelEvent("533_Level7Tutorial");
	}

	// Log the FunnelLevel7Complete event.
	public void FunnelLevel7Complete()
	{
		LogFunnelEvent("534_Level7Complete");
	}

	// Log the FunnelLevel7ToMap event.
	public void FunnelLevel7ToMap()
	{
		LogFunnelEvent("535_Level7ToMap");
	}

	// Log the FunnelBuildStructureTutorial event.
	public void FunnelBuildStructureTutorial()
	{
		// The two structure steps, 536 and 537, fall between the level 7 and level 8 steps in the
		// numbering.
		LogFunnelEvent("536_BuildStructureTutorial");
	}

	// Log the FunnelFinishStructure event.
	public void FunnelFinishStructure()
	{
		LogFunnelEvent("537_FinishStructure");
	}

	// Log the FunnelLevel8Enter event.
	public void FunnelLevel8Enter()
	{
		LogFunnelEvent("538_Level8Enter");
	}

	// Log the FunnelLevel8Ready event.
	public void FunnelLevel8Ready()
	{
		LogFunnelEvent("539_Level8Ready");
	}

	// Log the FunnelLevel8Tutorial event.
	public void FunnelLevel8Tutorial()
	{
		LogFunnelEvent("540_Level8Tutorial");
	}

	// Log the FunnelLevel8Complete event.
	public void FunnelLevel8Complete()
	{
		LogFunnelEvent("541_Level8Complete");
	}

	protected bool IsRetryingLevel(int levelnumber)
	{
		// Very crude way of determinign if the user is retrying a level: 
		// Has the level been started by the user before? If so, AND the level being started
		// is the furthest level that the user has been to, the user is retrying a level.
		bool hasPlayedLevelBefore = PersistentStorage.Exists("001_PlayLevel" + levelnumber);
		if (!hasPlayedLevelBefore)
		{
			return false;
		}

		// getFurthestLevel returns a string; int.Parse throws FormatException if it is not a whole
		// number.
		int furthestLevel = int.Parse(getFurthestLevel());

		// For example, level 12 started before with a furthest level of 12 counts as a retry, but
		// replaying level 8 when the furthest is 12 does not.
		if (furthestLevel == levelnumber)
		{
			return true;
		}

		return false;
	}

	protected string DetermineLevelType(int levelNumber)
	{
		// The returned string is stored by DCPlayLevel as _lastLevelType and later compared by
		// value. Any objective type not listed gives an empty string, which matches no branch in
		// the completion and objective-count code.
		DiggyCubesGameScene.LevelObjectiveType ObjType = AdventureMapLoader.GetInstance().DetermineLevelObjectiveType(levelNumber);
		switch(ObjType)
		{
		case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
			return BEAT_SCORE;

		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			return COLLECT_CUBE;

		case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			return DROP_LITTER;

		case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
			return COLLECT_TARGET_TILES;

		case DiggyCubesGameScene.LevelObjectiveType.Rescue:
			return RESCUE_FISH;

		default:
			return string.Empty;
		}
	}

	// Use the given DiggyCubesGameScene to determine how far the user is in completing their level.
	protected float DeterminePercentCompletion(DiggyCubesGameScene dcGameScene)
	{
		DiggyCubesGameScene.DCLevelData dcLevelData = dcGameScene.DCLevelDataProperty;
		DiggyCubesGameStats dcGameStats = dcGameScene.DCGameStats;
		float percentCompletion = 0.0f;
		// Picks the measure by the type string from DCPlayLevel; an empty or unknown type matches
		// no branch and stays 0.
		if(this._lastLevelType.CompareTo(BEAT_SCORE) == 0)
		{
			// Multiplying by 1f forces float division; for example, score 4500 of 6000 gives 0.75
			// rather than integer 0.
			percentCompletion = (1f * dcGameStats.Score) / (1f * dcLevelData.scoreObjective);
		}
		else if(this._lastLevelType.CompareTo(COLLECT_CUBE) == 0)
		{
			percentCompletion = DeterminePercentCompleteTargetCubes(dcLevelData, dcGameStats);
		}
		else if(this._lastLevelType.CompareTo(COLLECT_TARGET_TILES) == 0)
		{
			percentCompletion = DeterminePercentCompleteTargetTiles(dcGameScene, dcLevelData, dcGameStats);
		}
		else if(this._lastLevelType.CompareTo(DROP_LITTER) == 0 || this._lastLevelType.CompareTo(RESCUE_FISH) == 0)
		{
			// Litter and fish levels count collected cubes against the level's total objectives;
			// for example, 3 of 4 gives 0.75.
			percentCompletion = (1f * dcGameStats.GetTotalNumberOfCollectedCubes()) / (1f * dcLevelData.GetTotalNumberOfObjectivesToCollect());
		}

		// Caps overshoot; for example, 7000 of 6000 becomes 1 instead of about 1.17.
		percentCompletion = Mathf.Clamp(percentCompletion, 0f, 1f);

		// Monitor the percentage in case the code is broken.
		if (float.IsNaN(percentCompletion) || percentCompletion < 0f)
		{
			// A float 0/0 gives NaN, which Mathf.Clamp's less-than and greater-than tests do not
			// replace. A level with no targets therefore reaches this error log, and the NaN is
			// still returned.
			Debug.LogError("The code is broken. Please inform Morgan. Like, right now. Inform him immediately. Like get up and tell him.");
		}

		return percentCompletion;
	}
		
	// This is mostly a helper function for DeterminePercentCompletion.
	public float DeterminePercentCompleteTargetCubes(DiggyCubesGameScene.DCLevelData dcLevelData, GameStats dcGameStats)
	{
		// Index i of collectCubesObjectives pairs with stat id i + 1, so the stats are numbered
		// from one. Entries of 0 or less are not targets and are skipped.
		int collectCubesObjectivesArrayLength = dcLevelData.collectCubesObjectives.Length;
		int totalTarget = 0;
		int totalFinished = 0;
		
		for (int i = 0; i < collectCubesObjectivesArrayLength; i++)
		{
			if (dcLevelData.collectCubesObjectives[i] > 0)
			{
				int objectiveGoalForTargetCube = dcLevelData.collectCubesObjectives[i];
				// Each cube type is capped at its goal, so overshoot on one type cannot hide a
				// shortfall on another; for example, goals 10 and 5 with 12 and 2 collected give
				// (10 + 2) / 15 = 0.8.
				int finishedAmount = Mathf.Clamp(dcGameStats.GetStat(i + 1), 0, objectiveGoalForTargetCube);
				totalTarget += objectiveGoalForTargetCube;
				totalFinished += finishedAmount;
			}
		}
		
		// Cast to float before dividing. With no positive goals, totalTarget is 0 and the result
		// is NaN.
		float percentageComplete = (float) totalFinished / (float) totalTarget;
		return percentageComplete;
	}
	
	// This is mostly a helper function for DeterminePercentCompletion
	protected float DeterminePercentCompleteTargetTiles(DiggyCubesGameScene dcGameScene, DiggyCubesGameScene.DCLevelData dcLevelData, DiggyCubesGameStats dcGameStats)
	{
		int targetNum = 0;
		int finishedNum = 0;
		// Same capped sum as the cube helper, over tile goals keyed by objective name and counted
		// through GetObjectiveStat.
		foreach (KeyValuePair<string, int> item in dcLevelData.objectiveTileGoals)
		{
			int objectiveGoal = item.Value;
			int finishedAmount = dcGameStats.GetObjectiveStat(item.Key);
			finishedAmount = Mathf.Clamp(finishedAmount, 0, objectiveGoal);
			
			targetNum += objectiveGoal;
			finishedNum += finishedAmount;
		}
		
		// For example, goals 6 and 4 with 6 and 1 finished give 7 / 10 = 0.7; an empty goal table
		// gives 0/0.
		float percentageComplete = (finishedNum * 1.0f) / (targetNum * 1.0f);
		return percentageComplete;
	}

	/// <summary>
	/// Member names become event names through DCViralAction, which strips "Action_", so renaming a
	/// member changes the logged event. Action_307_SendHeart logs the same "307_SendHeart" name as
	/// SendHeart.
	/// </summary>
	public enum DCViralActionType
	{
		Action_304_RequestHeart,
		Action_305_RequestMapPiece,
		Action_306_SendMove,
		Action_307_SendHeart,
		Action_308_SendMapPiece
	};
}
