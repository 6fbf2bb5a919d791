/*
 * Decides which one milestone story, if any, to offer for sharing after play, shows the share
 * popup, and rewards a successful post. CheckAndShareEvent tests the cases in a fixed priority
 * (chapter unlocked, perfect chapter, beaten friend score, boss defeated, guardian rescued,
 * guardian maxed) and stops at the first hit. Each hit stores its reward logic in the single
 * static onShareCallback before opening the dialog. ShareProgress later posts through
 * PPLSDK.SocialHelper, and OnShareCompleted runs whichever callback was stored last.
 * PlayerProfile's WasSharedAlready/SetIsShared keys keep each milestone from being offered twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookSharingBridge
{
	public const string ACTION_RESCUE = "bubblecubes:rescue"; //e.g. I rescued Jindou Qilin! 
	public const string ACTION_UNLOCK = "bubblecubes:unlock"; //e.g. I unlocked Ocean Bottom World!
	public const string ACTION_DEFEAT = "bubblecubes:defeat"; //e.g. I am the Champion of Oceania!
	public const string ACTION_MAXOUT = "bubblecubes:max_level"; //e.g. I maxed out Jindou Qilin's level!
	public const string ACTION_PERFECT = "bubblecubes:perfect"; //e.g. I got 3 stars for all levels in Ocean World!
	public const string ACTION_COMPLETE_LEVEL = "bubblecubes:complete";
	
	
	/// <summary>
	/// The one pending reward handler; each hit in CheckAndShareEvent overwrites it, and
	/// ShareProgress and OnShareCompleted both invoke it.
	/// </summary>
	private static Action<bool> onShareCallback;
	
	/// <summary>
	/// Public flag consulted only by the beat-score case; it is cleared whenever that case is
	/// checked or a chapter or perfect-chapter dialog wins, so one flag allows at most one attempt.
	/// </summary>
	public static bool candidateForBeatScore = false;	
	
	private static Action<bool> sharedFBStory = null;
	private static Action<bool> sharedAlreadySingleShot = null;
	private static Action<bool> postFeedError = null;
	private static Action didShareProgress = null;
	/// <summary>
	/// Rebuilt from PPLSDK.HostName on every access; every parameter builder appends its own
	/// story path to it.
	/// </summary>
	private static string baseUrl
	{
		get { return PPLSDK.HostName + "/open_graph/stories/bubblecubes/"; }
	}

	private static string playerName
	{
		get
		{
			if (!PPLSDK.IsLoggedIn) return string.Empty;
			// Keeps only the first word: "Ana Maria Cruz" gives "Ana", and a name with no space is
			// returned whole.
			string[] splittedNames = PPLSDK.SocialName.Split(' ');
			return splittedNames[0];
		}
	}

	public static bool CheckAndShareEvent()
	{
		AdventureMapLoader mapLoader = AdventureMapLoader.GetInstance();
		int currentLevelId = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		
		// A gate id is replaced by the level after its chapter's last level; a gate after
		// LastLevelId 15 becomes 16, so the chapter check below sees the first level beyond the
		// gate.
		if(PlayerProfile.IsNodeAGate(currentLevelId)){
			foreach(ChapterData chapStat in mapLoader.AdventureDataProperty) {
				if (chapStat.GateId == currentLevelId) {
					currentLevelId = chapStat.LastLevelId +1;
					break;
				}
			}
		}
		

		bool updateFBShareShownHistory = false;
		
		// Uses the key "CHAPTER_n" for the chapter the player is in now.
		bool wasSharedAlready = PlayerProfile.GetInstance().WasSharedAlready("CHAPTER_" +  PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs);
		if (!wasSharedAlready)
		{
			foreach(ChapterData chapStat in mapLoader.AdventureDataProperty) {
				// Matches only when the resolved level is that chapter's first level, i.e. the
				// player has just arrived there.
				if (chapStat.ChapterId == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs &&
				    chapStat.FirstLevelId == currentLevelId) {
					// Marked before the dialog opens, so declining the share still stops this
					// chapter from being offered again.
					PlayerProfile.GetInstance().SetIsShared("CHAPTER_" +  PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs);
					updateFBShareShownHistory = true;
					
					break;
				}
			}
		}
		
		
		int levelCount;
		if (updateFBShareShownHistory)
		{
			candidateForBeatScore = false;
			
			int currentChapter = PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;
			string currentChapterName = FBSharePopup.GetChapterName(currentChapter);
			string message = currentChapterName + " is now accessible.\nShare the good news!";
			
			string baseNameForIcon = "CHAPTER_" +  PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;
			// Enum.Parse throws when no FB_SHARE_ICON member matches case-insensitively, so every
			// chapter number reached here needs a CHAPTER_n member.
			FB_SHARE_ICON fbShareIconToDisplay = (FB_SHARE_ICON)Enum.Parse(typeof(FB_SHARE_ICON), baseNameForIcon, true);
			
			onShareCallback = delegate(bool success) {
				if (success) {
					//Show player the reward for sharing?
					RewardWithGoldNotification();
					DCAnalytics.GetAnalytics().ShareEvent("unlock_new_world");
				}
			};
				
			OpenSharingDialog(
				fbShareIconToDisplay,
				"CHAPTER UNLOCKED!",
				message,
				null,
				ACTION_UNLOCK,
				GetUnlockedChapterParameters(currentChapter, currentChapterName),
				null);
			
			return true;
		}
		else
		{
			int perfectChapterToShare = -1;
			// Chapters are 1-based in the share keys (index 0 is "PERFECT_CHAPTER_1"); only the
			// first unshared perfect chapter is offered per call.
			for(int i = 0; i < LevelDataManager.adventureData.Count; i++)
			{
				if (PlayerProfile.GetInstance().WasSharedAlready("PERFECT_CHAPTER_" + (i + 1)))
				{
					continue;
				}
				
				// Maximum stars is three per level: FirstLevelId 1 and LastLevelId 15 give 45, and
				// the last chapter drops to 42.
				int levelRangeToCheck = (LevelDataManager.adventureData[i].LastLevelId - LevelDataManager.adventureData[i].FirstLevelId + 1) * 3;
				if ((i+1) >= LevelDataManager.adventureData.Count)
				{
					levelRangeToCheck -= 3; // accounting for the super boss level
				}

				int chapterRating = 0;
				for(int j = LevelDataManager.adventureData[i].FirstLevelId; j <= LevelDataManager.adventureData[i].LastLevelId; j++)
				{
					chapterRating += PlayerProfile.GetInstance().GetStarsForLevel(j);
				}
				
				// Exact equality is required, so a chapter one star short never counts as perfect.
				if (chapterRating == levelRangeToCheck)
				{
					perfectChapterToShare = i + 1;
					break;
				}
			}
			
			if (perfectChapterToShare != -1)
			{
				candidateForBeatScore = false;
				// Like the chapter case, the key is set before the dialog, whatever the player
				// chooses.
				PlayerProfile.GetInstance().SetIsShared("PERFECT_CHAPTER_" + perfectChapterToShare);
				
				FB_SHARE_ICON fbShareIconToDisplay = FB_SHARE_ICON.PERFECT_CHAPTER;
				string chapterName = FBSharePopup.GetChapterName(perfectChapterToShare);
				onShareCallback = delegate(bool success) {
					if (success) {
						//Show player the reward for sharing?
						RewardWithGoldNotification();
						DCAnalytics.GetAnalytics().ShareEvent("perfect_chapter");	
					}
				};
				
				OpenSharingDialog(
					fbShareIconToDisplay,
					"PERFECT CHAPTER!",
					"You got 3 stars in all level of a chapter!",
					null,
					ACTION_PERFECT,
					GetPerfectChapterParameter(chapterName),
					null);
				
				return true;
			}
			else
			{
				// Reads the selected level before the assignment further down replaces it; the
				// rescue and boss checks later reuse this value.
				levelCount = PlayerProfile.GetInstance().SelectedLevel;
				if (candidateForBeatScore && PPLSDK.IsLoggedIn)
				{
					candidateForBeatScore = false;

					// Levels are 1-based, so level n reads friend scores at index n-1, and the
					// Count check keeps that index inside the list.
					if (levelCount > 0)
					{
						string defeatedFriendName = string.Empty;
						bool isTopScorer = true;
						
						FriendScoreList friendScoreList = PPLSDK.FriendStore.GetFriendScoreList();
						if (friendScoreList != null && levelCount -1 < friendScoreList.Count)
						{
							FriendScoreLevel friendScoreLevel = friendScoreList[levelCount - 1];
							List<FriendScore> friendScores = friendScoreLevel.FriendScoreList;
							int currentPlayerScore = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(levelCount);

							foreach(FriendScore friendScoreData in friendScores)
							{
								// The friend name is taken from the first lower score whose friend
								// data is found; any friend scoring equal or higher makes
								// isTopScorer false.
								if (currentPlayerScore > friendScoreData.Score)
								{
									if (defeatedFriendName == string.Empty)
									{
										FriendData friendData = PPLSDK.FriendStore.GetFriendDataBySocialId(friendScoreData.SocialId);
										if (friendData != null)
										{
											defeatedFriendName = friendData.Name;
										}
									}
								}
								else
								{
									isTopScorer = false;
								}
							}
						}
						
						if (!string.IsNullOrEmpty(defeatedFriendName))
						{
							FB_SHARE_ICON fbShareIconToDisplay = FB_SHARE_ICON.HIGHSCORE_DEFEATED;
							onShareCallback = delegate(bool success) {
								if (success)
								{
									IxrarexGameCenter.Instance.IncrementProgress("ACHIEVEMENT_BRAGGING_RIGHTS", 1, null);
									DCAnalytics.GetAnalytics().ShareEvent("defeat_score");
                                    // isTopScorer is captured by the closure: gold only when the
                                    // player beat every listed friend, otherwise just a thank-you
                                    // dialog.
                                    if (isTopScorer)
                                    {
                                        //Show player the reward for sharing?
                                        RewardWithGoldNotification();
                                    }
                                    else
                                    {
                                        ShareNotification();    //Thank you for sharing to your friends.
                                    }
								}
							};
							OpenSharingDialog(
								fbShareIconToDisplay,
								"YOU BEAT A FRIEND!",
								"You just beat a friend's highscore!",
								null,
								ACTION_DEFEAT,
								GetFriendHighscore(defeatedFriendName),
								null);
							
							return true;
						}
					}
				}
			}
		}
		
		
		// Reached only when none of the first three cases returned; stores the resolved level as
		// the selected level after its old value was copied into levelCount.
		PlayerProfile.GetInstance().SelectedLevel = currentLevelId; //kinda hack, too lazy to add new variable
		
		string rescuedPUB = string.Empty;
		
        string bossDefeated = string.Empty;
		
		// Rescue and boss are checked only for a level with at least one star; a level with both a
		// rescue and a boss yields only the rescue, because the boss check needs rescuedPUB to be
		// empty.
		if (levelCount >= 1 && PlayerProfile.GetInstance().GetStarsForLevel(levelCount) > 0)
		{
			RawDCLevelData levelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(levelCount);
			if (levelData.rescue && !PlayerProfile.GetInstance().WasSharedAlready(levelData.petToRescue))
			{
				rescuedPUB = levelData.petToRescue;
			}
			
			if (string.IsNullOrEmpty(rescuedPUB) && levelData.isBossBattle && !PlayerProfile.GetInstance().WasSharedAlready(levelData.bossLevelData.bossName))
			{
				bossDefeated = levelData.bossLevelData.bossName;
			}
		}
		
		
        if (!string.IsNullOrEmpty(bossDefeated))
        {
            // Builds the icon name from the boss name: "Dr. Kraken" becomes "Dr_ Kraken", then
            // "BOSS_Dr_Kraken".
            string baseNameForIcon = "BOSS_" + bossDefeated.Replace(".", "_").Replace(" ", "");
            FB_SHARE_ICON fbShareIconToDisplay = (FB_SHARE_ICON)Enum.Parse(typeof(FB_SHARE_ICON), baseNameForIcon, true);
            onShareCallback = delegate(bool success) {
                if (success)
                {
                    // Boss and rescue keys are set only after a successful post, so a declined
                    // offer comes back on a later call, unlike the chapter, perfect and max cases.
                    PlayerProfile.GetInstance().SetIsShared(bossDefeated);
                    IxrarexGameCenter.Instance.IncrementProgress("ACHIEVEMENT_CHAMPION_OF_OCEANIA", 1, null);
                    DCAnalytics.GetAnalytics().ShareEvent("defeat_boss");
                    
                    //Show player the reward for sharing?
                    RewardWithGoldNotification();
                }
            };
            OpenSharingDialog(
                fbShareIconToDisplay,
                bossDefeated.ToUpper(),
                "You just defeated a Boss! Share your victory!",
                null,
                ACTION_DEFEAT,
                GetBossParameters(fbShareIconToDisplay.ToString()),
                null);
            return true;
        }
		
		if (!string.IsNullOrEmpty(rescuedPUB))
		{
			DCGachaponData dcgachapon = DCGachaponDataManager.GetInstance().GetGachaponData(rescuedPUB);
			
			// The pet id itself must name an FB_SHARE_ICON member, or Enum.Parse throws.
			FB_SHARE_ICON fbShareIconToDisplay = (FB_SHARE_ICON)Enum.Parse(typeof(FB_SHARE_ICON), rescuedPUB, true);
			onShareCallback = delegate(bool success) {
				if (success)
				{
					PlayerProfile.GetInstance().SetIsShared(rescuedPUB);
                    IxrarexGameCenter.Instance.IncrementProgress("ACHIEVEMENT_TO_THE_RESCUE", 1, null);
					DCAnalytics.GetAnalytics().ShareEvent("rescue_guardian");
					
					//Show player the reward for sharing?
					RewardWithGoldNotification();
				}
			};
			OpenSharingDialog(
				fbShareIconToDisplay,
				dcgachapon.displayName.ToUpper(),
				"Help the Guardian build its home and it will join you in battle!",
				null,
                ACTION_RESCUE,
				GetRescueParameters(dcgachapon.displayName),
				null);
		
			return true;
		}
		
		
		string pubMaxed = string.Empty;

		
		string[] pubListInInventory = PlayerProfile.GetInstance().GetListOfPubInInventory();
		if (pubListInInventory != null && pubListInInventory.Length > 0)
		{
			// iterate on every pub in inventory
			foreach(string pub in pubListInInventory)
			{
				// Maxed guardians use "<pub>_MAX" both as their shared key and as their icon name;
				// the first unshared pub at or above maxLevel wins.
				if (PlayerProfile.GetInstance().WasSharedAlready(pub + "_MAX"))
				{
					continue;
				}
				
				DCGachaponData dcgachapon = DCGachaponDataManager.GetInstance().GetGachaponData(pub);
				int playerPubLevel = PlayerProfile.GetInstance().GetGachaponLevel(pub);
				
				if (playerPubLevel >= dcgachapon.maxLevel)
				{
					pubMaxed = pub;
					break;
				}
			}
		}
		
		if (!string.IsNullOrEmpty(pubMaxed))
		{
			PlayerProfile.GetInstance().SetIsShared(pubMaxed + "_MAX");
			DCGachaponData dcgachapon = DCGachaponDataManager.GetInstance().GetGachaponData(pubMaxed);
			
			FB_SHARE_ICON fbShareIconToDisplay = (FB_SHARE_ICON)Enum.Parse(typeof(FB_SHARE_ICON), pubMaxed + "_MAX", true);
			onShareCallback = delegate(bool success) {
				if (success) {
						//Show player the reward for sharing?
						RewardWithGoldNotification();
						DCAnalytics.GetAnalytics().ShareEvent("max_level_guardian");	
				}
			};
			OpenSharingDialog(
				fbShareIconToDisplay,
				dcgachapon.displayName.ToUpper() + " MAXED!",
				"You just maxed a Guardian's ability!",
				null,
				ACTION_MAXOUT,
				GetMaxGuardianParemeters(dcgachapon.displayName),
				null);
			
			return true;
		}
		
		
		
		
		// False means no milestone qualified and no dialog was opened.
		return false;
	}
	
	public static void OpenSharingDialog(
        FB_SHARE_ICON icon, 
	    string title, 
	    string message, 
	    Action onClose = null, 
		string actionString = "",
		Dictionary<string, string> parameters = null,
		Action<bool> onShare = null
		)
	{
		// Posts nothing itself: dismissing runs onClose if one was given, and confirming only
		// passes actionString and parameters to the popup's CacheSharingValues.
		FBSharePopup share = DialogBuilder.Create(DialogBuilder.DialogType.FB_SHARE_DIALOG) as FBSharePopup;
		share.SetImageIcon(icon);
		share.SetTitle(title);
		share.SetMessage(message);
		share.SetOnDismissListener(delegate {
			if (onClose != null) onClose();
		});
		share.SetOnConfirmListener(delegate {
			share.CacheSharingValues(actionString, parameters);
		});
	}
	
	

	public static void ShareProgress(string actionString, Dictionary<string, string> parameters)
	{	
		// Logged out, a missing action or null parameters count as a failed share, so the stored
		// callback still runs, with false.
		if (!PPLSDK.IsLoggedIn
			|| string.IsNullOrEmpty(actionString)
			|| parameters == null)
		{
			if (onShareCallback != null)
				onShareCallback(false);
			return;
		}
		
		// The result comes back through OnShareCompleted, which forwards it to the callback
		// CheckAndShareEvent stored.
		PPLSDK.SocialHelper.PostActivityFeed(actionString, parameters, OnShareCompleted);
	}
	
	/// <summary>
	/// Each builder returns a one-entry dictionary keyed by the object type, whose value is the
	/// story URL with the player and subject in the query.
	/// </summary>
	public static Dictionary<string, string> GetRescueParameters(string pubName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		string objectPathKey = "guardian";
		string objectUrl = baseUrl + "rescue_" + objectPathKey + "?playerName=" + Uri.EscapeDataString(playerName) + "&guardianName=" + Uri.EscapeDataString(pubName);
		// AbsoluteUri escapes characters such as spaces ("Sea Dragon" becomes "Sea%20Dragon"); the
		// Uri constructor throws if baseUrl does not form an absolute URI.
		objectUrl = new Uri(objectUrl).AbsoluteUri;

		parameters.Add(objectPathKey, objectUrl);

		return parameters;
	}
	
	public static Dictionary<string, string> GetBossParameters(string bossName) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		string objectPathKey = "boss";
		// Reverses the icon naming: "BOSS_Dr_Kraken" becomes "Dr Kraken"; the dot removed when the
		// icon name was built does not come back.
		string objectUrl = baseUrl + "defeat_" + objectPathKey + "?playerName=" + Uri.EscapeDataString(playerName) + "&bossName=" + Uri.EscapeDataString(bossName.Replace("BOSS_", string.Empty).Replace("_", " "));
		
		objectUrl = new Uri(objectUrl).AbsoluteUri;
		parameters.Add(objectPathKey, objectUrl);
		
		return parameters;
	}
	
	public static Dictionary<string, string> GetUnlockedChapterParameters(int chapter, string chapterName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		string objectPathKey = "new_world";
		string objectUrl = baseUrl + "unlock_" + objectPathKey + "?playerName=" + Uri.EscapeDataString(playerName) + "&chapterName=" + Uri.EscapeDataString(chapterName);
		
		objectUrl = new Uri(objectUrl).AbsoluteUri;
		parameters.Add(objectPathKey, objectUrl);
		
		return parameters;
	}
	
	public static Dictionary<string, string> GetMaxGuardianParemeters(string pubName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		string objectPathKey = "guardian";
		string objectUrl = baseUrl + "max_level_" + objectPathKey + "?playerName=" + Uri.EscapeDataString(playerName) + "&guardianName=" + Uri.EscapeDataString(pubName);
		
		objectUrl = new Uri(objectUrl).AbsoluteUri;
		parameters.Add(objectPathKey, objectUrl);
		
		return parameters;
	}
	
	public static Dictionary<string, string> GetPerfectChapterParameter(string chapterName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		string objectPathKey = "chapter";
		string objectUrl = baseUrl + "perfect_" + objectPathKey + "?playerName=" + Uri.EscapeDataString(playerName) + "&chapterName=" + Uri.EscapeDataString(chapterName);
		
		objectUrl = new Uri(objectUrl).AbsoluteUri;
		parameters.Add(objectPathKey, objectUrl);
		
		return parameters;
	}
	
	public static Dictionary<string, string> GetFriendHighscore(string friendName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		string objectPathKey = "score";
		string objectUrl = baseUrl + "defeat_" + objectPathKey + "?playerName=" + Uri.EscapeDataString(playerName) + "&friendName=" + Uri.EscapeDataString(friendName);
		
		objectUrl = new Uri(objectUrl).AbsoluteUri;
		parameters.Add(objectPathKey, objectUrl);
		
		return parameters;
	}
	
	public static Dictionary<string, string> GetLevelCompleteParameters(int level, int stars)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		string objectPathKey = "level";
		// Unlike the other builders, the path is "level_complete" and the query keys are
		// capitalised: level 12 with 3 stars ends in
		// "level_complete?PlayerName=Ana&LevelNumber=12&StarNumbers=3".
		string objectUrl = baseUrl + objectPathKey + "_complete?PlayerName=" + Uri.EscapeDataString(playerName) + "&LevelNumber=" + level + "&StarNumbers=" + stars;
		
		objectUrl = new Uri(objectUrl).AbsoluteUri;
		parameters.Add(objectPathKey, objectUrl);

		return parameters;
	}

	private static void OnShareCompleted(bool success) {
		if (onShareCallback != null)
			onShareCallback(success);
	}
	
	/// <summary>
	/// Gold is added when the dialog is dismissed, not when it appears; the UI "gold" value is then
	/// refreshed from the new profile total.
	/// </summary>
	private static void RewardWithGoldNotification()
	{
		NotificationDialog dialog = DialogBuilder.Create(DialogBuilder.DialogType.NOTIFICATION) as NotificationDialog;
		dialog.SetConfirmText("OK");
		dialog.SetMessage("Thank you for sharing your progress to your friends!\n+1 gold for sharing!");
		dialog.SetOnDismissListener(delegate {
			PlayerProfile.GetInstance().AddGold(1, "Sharing to friends reward");
			UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
		});
	}

    /// <summary>
    /// Same thank-you dialog without the gold reward, used when a friend's score was beaten but the
    /// player is not top scorer.
    /// </summary>
    private static void ShareNotification()
    {
        NotificationDialog dialog = DialogBuilder.Create(DialogBuilder.DialogType.NOTIFICATION) as NotificationDialog;
        dialog.SetConfirmText("OK");
        dialog.SetMessage("Thank you for sharing your progress to your friends!");
    }
}

public class FacebookStoryIDs
{
	/// <summary>
	/// The first six values equal the literals CheckAndShareEvent passes to DCAnalytics ShareEvent.
	/// </summary>
	public const string UNLOCK_NEW_WORLD_KEY = "unlock_new_world";
	public const string RESCUE_GUARDIAN_KEY = "rescue_guardian";
	public const string MAX_LEVEL_GUARDIAN_KEY = "max_level_guardian";
	public const string PERFECT_CHAPTER_KEY = "perfect_chapter";
	public const string DEFEAT_FRIEND_SCORE_KEY = "defeat_score";
	public const string DEFEAT_BOSS_KEY = "defeat_boss";
	public const string SHARED_SCORE_KEY = "shared_score";	
	
}
