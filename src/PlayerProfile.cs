/*
 * Gathers the player's state behind one lazily created object that reads and writes several
 * stores. The first is a save-data module over an IDataCenter, holding structures, the PUB
 * inventory, equipped PUBs, pearls and mana. The second is a misc-flags module for boolean flags
 * and the daily-reward counters. Unity PlayerPrefs holds settings, tutorials, cutscenes, cooldowns
 * and the current chapter, and outside controllers and an SDK hold gold, hearts and level
 * progress. Changes to saveDataModule.Data stay in memory until saveDataModule.Save() runs,
 * through Save() or the few methods that call it. In standalone mode storage is a FakeDataCenter,
 * gold and heart writes are skipped, and several getters return fixed values.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using System.Collections.Generic;
using System.Globalization;
using NorneRel;
using NorneRel.Data;
using NorneRel.Analytics;

public class PlayerProfile
{
    /// <summary>
    /// PlayerPrefs keys. Settings keys hold 1 or -1, MAP_TUTORIAL_COMPLETE holds 1 or 0, HAS_RATED
    /// holds "yes" or "no", and NEXT_VIDEO_AD_TIME holds a date in TimeFormat.
    /// </summary>
    public const string SFX_SETTING_KEY = "SFXSettings";
    public const string BGM_SETTING_KEY = "MusicSettings";
    public const string CURRENTLY_EQUIPPED_GACHAPON_KEY = "CURRENTLY_EQUIPPED_GACHAPON_KEY";
    public const string GACHAPON_INVENTORY = "GACHAPON_INVENTORY";
    public const string MAP_TUTORIAL_COMPLETE = "MAP_TUTORIAL_COMPLETE";
    public const string NEXT_VIDEO_AD_TIME = "NEXT_VIDEO_AD_TIME";
    public const string HAS_RATED = "HAS_RATED";
	/// <summary>
	/// PlayerPrefs key for the chapter number read and written by ChapterWhereThePlayerCurrentlyIs.
	/// </summary>
	private const string CURRENT_CHAPTER = "CURRENT_CHAPTER";
    private const string STRUCTURE_STATUS_SUFFIX = "_STATUS";
    /// <summary>
    /// Appended to a structure id to build the PlayerPrefs key written by SetStructureCooldown,
    /// e.g. "mill" becomes "mill_FILL".
    /// </summary>
    private const string STRUCTURE_FILL_SUFFIX = "_FILL";

    /// <summary>
    /// Owns the persisted player record (Data). Every save-data getter and setter here goes through
    /// it, and both modules are built on the same storage in the constructor.
    /// </summary>
    private PlayerSaveDataModule saveDataModule;
    /// <summary>
    /// Only reached through the MiscFlags property, which repairs null data before any flag access.
    /// </summary>
    private MiscFlagsSaveDataModule miscFlagsModule;
    IDataCenter storage;
    /// <summary>
    /// Set only by GetInstance, after the constructor has run, so nothing the constructor does can
    /// see it as true. The gold, heart, pearl, star and level getters check it to return fixed
    /// values.
    /// </summary>
    bool StandAloneMode = false;

    public bool booster1 = false;
    public bool booster2 = false;
    public bool booster3 = false;

    private int selectedLevel;
    private string selectedLevelName;
    /// <summary>
    /// Both sound flags live only in memory until SaveSettings writes them; LoadSoundProfile
    /// overwrites these defaults.
    /// </summary>
    private bool musicEnabled;
    private bool sfxEnabled = true;

    /// <summary>
    /// .NET round-trip format. Every date string written to save data or to the video-ad and
    /// structure cooldown keys uses it, and every ParseExact here expects it, so a string in
    /// another format throws FormatException on those parses.
    /// </summary>
    public const string TimeFormat = "O";

    /// <summary>
    /// Private, so instances come only from GetInstance. It picks the storage from the same
    /// standalone test that GetInstance repeats.
    /// </summary>
    private PlayerProfile()
    {

        // Find out whether we are in standalone or not
        var isStandAlone = DiggyCubesGameScene.Instance != null ? DiggyCubesGameScene.Instance.StandAlone : false;

        if (isStandAlone)
        {
            storage = new FakeDataCenter();
        }
        else
        {
            storage = Services.GetService<NorneRel.Data.IDataCenter>();
        }
        Debug.Log("Constructing the PlayerProfile()");
        // Both modules share one storage object, so a Clear on it affects both.
        saveDataModule = new PlayerSaveDataModule(storage);
        miscFlagsModule = new MiscFlagsSaveDataModule(storage);
    }

    private static PlayerProfile SINGLE_INSTANCE = null;

	/// <summary>
	/// Written as text and flushed immediately, so the flag survives a crash right after rating.
	/// </summary>
	public void SetPlayerHasRated(bool hasRated){
		string boolString = "no";
		if (hasRated){
			boolString = "yes";
		}
		PlayerPrefs.SetString(HAS_RATED, boolString);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A missing key reads as an empty string and so returns false; the comparison ignores case, so
	/// "YES" also counts.
	/// </summary>
	public bool GetPlayerHasRated(){
		string flg = PlayerPrefs.GetString(HAS_RATED);
		if (flg.ToLower() == "yes" ){
			return true;
		}
		return false;
	}
	
    public PlayerSaveDataModule GetPlayerSavedData()
    {
        return saveDataModule;
    }

    /// <summary>
    /// Creates the instance on first call and returns the same one afterwards. Standalone mode is
    /// decided only at that moment, so a later change in the scene's StandAlone flag has no effect
    /// on the existing instance.
    /// </summary>
    public static PlayerProfile GetInstance()
    {
        // Find out whether we are in standalone or not
        var isStandAlone = DiggyCubesGameScene.Instance != null ? DiggyCubesGameScene.Instance.StandAlone : false;

        if (SINGLE_INSTANCE == null)
        {
            // make sure DB gets initialized at this point.
            AdventureMapLoader.GetInstance();
            SINGLE_INSTANCE = new PlayerProfile();

            if (isStandAlone)
            {
                // A fresh standalone profile gets default save data, because FakeDataCenter starts
                // with no stored record to load from.
                SINGLE_INSTANCE.saveDataModule.GenerateDefaultData();
                SINGLE_INSTANCE.StandAloneMode = true;
            }
        }
        return SINGLE_INSTANCE;
    }
	
	/// <summary>
	/// Logs each PUB id with its level as an error-level message, leaving a trailing separator,
	/// e.g. "Gach in inv: a (2), b (1), ".
	/// </summary>
	public void PrintOutGachaponInventory(){
		string[] pubs =  GetInstance().GetListOfPubInInventory();
		string printOutString = string.Empty;
		for (int i = 0; i < pubs.Length; i++) {
			printOutString += pubs[i] + " (" + GetInstance().GetGachaponLevel(pubs[i]) + "), ";
		}
		Debug.LogError("Gach in inv: " + printOutString);
	}

    /// <summary>
    /// Returns the whole seconds from now until the stored next-ad time, truncated toward zero. It
    /// is positive while the cooldown runs and zero or negative once it has passed. Example: stored
    /// 10:00:30, now 10:00:00.4, gives 29.6 and returns 29. With no stored time it stores the
    /// current time and returns 0.
    /// </summary>
    public int GetVideoAdCooldownTimeInSeconds()
    {
        string cooldownDate = PlayerPrefs.GetString(NEXT_VIDEO_AD_TIME);
        if (cooldownDate == string.Empty || cooldownDate == null)
        {
            SetVideoAdCooldownDate(DateTime.Now);
            return 0;
        }
        DateTime cooldownTime = DateTime.ParseExact(cooldownDate, TimeFormat, CultureInfo.InvariantCulture);
        DateTime currentTime = DateTime.Now;

        int timeDiffInSeconds =(int)(cooldownTime - currentTime).TotalSeconds;
        return timeDiffInSeconds;
    }

    /// <summary>
    /// Zero counts as available, which includes the very first call, when no cooldown was stored
    /// yet.
    /// </summary>
    public bool IsVideoAdAvailable()
    {
        var cooldownInSeconds = GetVideoAdCooldownTimeInSeconds();
        var canPlay = cooldownInSeconds <= 0;
        return canPlay;
    }

    /// <summary>
    /// Stores and flushes the time at which the next video ad may play.
    /// </summary>
    public void SetVideoAdCooldownDate(DateTime date)
    {
        string dateString = date.ToString(TimeFormat);
        PlayerPrefs.SetString(NEXT_VIDEO_AD_TIME, dateString);

        PlayerPrefs.Save();

        // The key was just written with a non-empty value, so this call only parses it and cannot
        // loop back into this method; its result is discarded.
        GetVideoAdCooldownTimeInSeconds();
    }

    /// <summary>
    /// Held only in memory. It is the level used by the high-score, next-level and gate checks
    /// below, so it must be set before they are called.
    /// </summary>
    public int SelectedLevel
    {
        get
        {
            return selectedLevel;
        }
        set
        {
            selectedLevel = value;
        }
    }

    /// <summary>
    /// Use this if you dont want to see the tutorial.
    /// </summary>
    /// <param name="isComplete"></param>
    public void SetMapTutorialComplete(bool isComplete)
    {
        int setTutorialComplete = 0;
        if (isComplete)
        {
            setTutorialComplete = 1;
        }

        PlayerPrefs.SetInt(MAP_TUTORIAL_COMPLETE, setTutorialComplete);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key reads as 0, so the tutorial counts as not done until
    /// SetMapTutorialComplete(true) runs.
    /// </summary>
    public bool IsMapTutorialComplete()
    {
        if (PlayerPrefs.GetInt(MAP_TUTORIAL_COMPLETE) == 1)
        {
            return true;
        }
        // by default it is false.
        return false;
    }

    public string SelectedLevelName
    {
        get
        {
            return selectedLevelName;
        }
        set 
        {
            selectedLevelName = value;
        }
    }
    
    public bool SFXEnabled
    {
        set
        {
            sfxEnabled = value;
        }

        get
        {
            return sfxEnabled;
        }
    }

    public bool MusicEnabled
    {
        set
        {
            musicEnabled = value;
        }

        get
        {
            return musicEnabled;
        }
    }

    /// <summary>
    /// Writes the sound settings to PlayerPrefs, then stamps the record with the current time
    /// before saving it, so the stored record carries the time of this save. The PlayerPrefs values
    /// are not flushed here.
    /// </summary>
    public void Save()
    {
        SaveSettings();
        saveDataModule.Data.timeStamp = DateTime.Now.ToString(PlayerProfile.TimeFormat);
        saveDataModule.Save();
        Debug.Log("Game saved. Timestamp: " + saveDataModule.Data.timeStamp);
    }

    public void GenerateDefaultSaveData()
    {
        saveDataModule.GenerateDefaultData();
    }

    /// <summary>
    /// Wipes everything in the registered data center, then rebuilds a default record and saves it
    /// with an empty timestamp. The cast needs the registered IDataCenter to be a DataCenter,
    /// because `as` yields null for any other type.
    /// </summary>
    public void ResetPlayerSaveData()
    {
        DataCenter data = Services.GetService<NorneRel.Data.IDataCenter>() as DataCenter;
        data.Clear();
        saveDataModule.Data = new DCPlayerSaveData();
        this.GenerateDefaultSaveData();
        // Runs after GenerateDefaultSaveData, so any timestamp the defaults set is blanked before
        // the save.
        saveDataModule.Data.timeStamp = string.Empty;
        saveDataModule.Save();
    }

    public void ResetAllLevels()
    {
        UserProgressHandler.GetInstance().Controller.LockAllLevel();
    }

    /// <summary>
    /// Empties are set as zero-length arrays rather than null, so the loops over these fields keep
    /// working, and Save() then persists the change along with the settings and a new timestamp.
    /// </summary>
    public void ResetStructures()
    {
        saveDataModule.Data.structureSaveData = new DCStructureSaveData[0];
        saveDataModule.Data.pubInventory = new DCPubInventorySaveData[0];
        saveDataModule.Data.equippedPubs = new string[0];
        Save();
    }

    /// <summary>
    /// Stores 1 for on and -1 for off. LoadSoundProfile treats anything but 1 as off, and a missing
    /// key as on.
    /// </summary>
    public void SaveSettings()
    {
        int musicValue = MusicEnabled == true ? 1 : -1;
        PlayerPrefs.SetInt( BGM_SETTING_KEY, musicValue );

        int sfxValue = SFXEnabled == true ? 1 : -1;
        PlayerPrefs.SetInt( SFX_SETTING_KEY, sfxValue );
    }

    /// <summary>
    /// Runs in this order: sound settings, then the UI gold value, then clearing the equipped PUBs.
    /// Every load therefore starts with no PUB equipped, although the cleared list is not saved
    /// until Save() runs.
    /// </summary>
    public void Load()
    {
        LoadSoundProfile();
        UIDataManager.Instance.ChangeValue("gold", GetGold().ToString());

        this.SetEquippedGachapon(new string[0]);
    }

    public void LoadSoundProfile()
    {
        int musicValue = PlayerPrefs.GetInt(BGM_SETTING_KEY, 1);
        MusicEnabled = (musicValue == 1) ? true : false;
        
        int sfxValue = PlayerPrefs.GetInt(SFX_SETTING_KEY, 1);
        SFXEnabled = (sfxValue == 1) ? true : false;
    }

    /// <summary>
    /// Standalone mode reports success without spending. Otherwise the SDK decides, and the UI gold
    /// value is refreshed whether or not the purchase went through.
    /// </summary>
    public bool SpendGold(int goldToSpend)
    {
        if (StandAloneMode)
        {
            return true;
        }

        var purchaseCompleted = PPLSDK.GoldStore.SpendGold(goldToSpend);
        UIDataManager.Instance.ChangeValue("gold", GetGold().ToString());
        return purchaseCompleted;
    }

    /// <summary>
    /// Unlike AddGold, it has no standalone check, no reason and no sync report to the gold
    /// controller.
    /// </summary>
    public void AddVolatileGold(int goldToAdd)
    {
        PPLSDK.GoldStore.GiveGold(goldToAdd);
    }

    /// <summary>
    /// Ignores standalone mode, a null or empty reason and amounts of zero or less. The reason
    /// "Cheat" is honoured only in debug builds. A grant is reported to the sync controller right
    /// after it is given.
    /// </summary>
    public void AddGold( int goldToAdd, string reason )
    {
        if (StandAloneMode || string.IsNullOrEmpty(reason) || goldToAdd <= 0)
        {
            return;
        }

        if ( !Debug.isDebugBuild && reason == "Cheat" )
        {
            return;
        }

        PPLSDK.GoldStore.GiveGold(goldToAdd);
        PPLSDK.GoldStore.GoldSyncController.reportAddGold( goldToAdd, reason );
    }

    public int GetGold()
    {
        if (StandAloneMode)
        {
            return 1000;
        }

        return PPLSDK.GoldStore.GetGoldLeft();
    }

    /// <summary>
    /// Moves the heart count to the target by the difference. Example: 3 hearts and target 5 calls
    /// AddHeart(2); target 1 calls UseHeart(2); target 3 changes nothing. Each difference is
    /// positive before the cast to uint.
    /// </summary>
    public void DebugSetHearts(int newHearts)
    {
        if (StandAloneMode)
        {
            return;
        }

        var numOfHearts = GetHearts();

        if (newHearts < numOfHearts)
        {
            var diff = numOfHearts - newHearts;
            UserItemHandler.GetInstance().Controller.UseHeart((uint)diff);
        }
        else if (newHearts > numOfHearts)
        {
            var diff = newHearts - numOfHearts;
            UserItemHandler.GetInstance().Controller.AddHeart((uint)diff);
        }
    }

    public void AddHearts(uint numberOfHearts )
    {
        if (StandAloneMode)
        {
            return;
        }

        UserItemHandler.GetInstance().Controller.AddHeart(numberOfHearts);
    }

    /// <summary>
    /// Standalone mode reports fixed values here and in the two heart getters below: 10 slots, 10
    /// hearts and always full.
    /// </summary>
    public int GetMaxHearts()
    {
        if (StandAloneMode)
        {
            return 10;
        }

        return UserItemHandler.GetInstance().Controller.GetHeartSlotCount();
    }

    public bool IsHeartsFull()
    {
        if (StandAloneMode)
        {
            return true;
        }

        return UserItemHandler.GetInstance().Controller.IsHeartFull();
    }

    public int GetHearts()
    {
        if (StandAloneMode)
        {
            return 10;
        }

        return UserItemHandler.GetInstance().Controller.Hearts;
    }

    public void UnlockLevel(int levelID)
    {
        var userController = UserProgressHandler.GetInstance().Controller;
        userController.SetLevelUnlocked(levelID, true, true);
    }

    /// <summary>
    /// returns true if a new high score is set.
    /// </summary>
    /// <param name="newHighScoreCandidate"></param>
    /// <returns></returns>
    public bool SetHighScoreForCurrentLevelBeingPlayed(int newHighScoreCandidate)
    {
        var controller = UserProgressHandler.GetInstance().Controller;
        var currentHighScore = controller.GetLevelHighScore(selectedLevel);
        
        if (currentHighScore <= 0)
        {
            Debug.LogWarning("Level Data for Level " + selectedLevel + " was not found. Creating...");
            controller.SetLevelUnlocked(selectedLevel, true, true);
        }
        
        if (newHighScoreCandidate > currentHighScore)
        {
            controller.SetLevelHighScore(selectedLevel, newHighScoreCandidate);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing on the coming-soon node. Otherwise the controller unlocks whatever follows
    /// selectedLevel, in both branches.
    /// </summary>
    public void UnlockNextlevel()
    {
        if (selectedLevel == LevelDataManager.ComingSoonNodeId)
        {
            return;
        }

        int nextUnlockedLevelId;
        if (IsNodeAGate(selectedLevel))
        {
            nextUnlockedLevelId = UserProgressHandler.GetInstance().Controller.GetNextLevelId(selectedLevel);
            UserProgressHandler.GetInstance().Controller.UnlockNextLevel(selectedLevel);
        }
        else
        {
            UserProgressHandler.GetInstance().Controller.UnlockNextLevel(selectedLevel);
        }
    }
    
    /// <summary>
    /// Gate and level ids share one number space, with gates from 10000 up: 9999 is a level and
    /// 10000 is a gate.
    /// </summary>
    public static bool IsNodeAGate(int levelId)
    {
        return levelId >= 10000;
    }

    public bool IsSelectedNodeAGate()
    {
        return IsNodeAGate(selectedLevel);
    }

    public int GetLastUnlockedLevel()
    {
        if (StandAloneMode)
        {
            return 10;
        }

        var levelProgress = UserProgressHandler.GetInstance().Controller;
        var nexLevelId = levelProgress.GetLastUnlockedNodeId(false);
        return nexLevelId;
    }

    /// <summary>
    /// Standalone mode skips the rewrite entirely.
    /// </summary>
    public void SetLastUnlockedLevel(int newLastUnlockedLevel)
    {
        if (StandAloneMode)
        {
            return;
        }

        var levelProgress = UserProgressHandler.GetInstance().Controller;
        // FIRST lock all levels!
        levelProgress.LockAllLevel();

        // SECOND Unlock them one by one until we hit the numbers.
        levelProgress.UnlockAllLevelToLevelId(newLastUnlockedLevel);
    }

    /// <summary>
    /// Returns the star count from the controller, passing -1 as its second argument, and 3 in
    /// standalone mode.
    /// </summary>
    public int GetStarsForLevel(int pLevelId)
    {
        if (StandAloneMode)
        {
            return 3;
        }
        
        var controller = UserProgressHandler.GetInstance().Controller;
        var nexLevelId = controller.GetLevelStar(pLevelId, -1);
        return nexLevelId;
    }

    /// <summary>
    /// A null list reads as empty. Otherwise the stored array itself is returned, so writing into
    /// it changes save data directly.
    /// </summary>
    public string[] GetCurrentlyEquippedPubs()
    {
        string[] storedArray = saveDataModule.Data.equippedPubs;
        return storedArray == null ? new string[0] : storedArray;
    }

    /// <summary>
    /// Keeps the first occurrence of each id in its original order, e.g. ["a","b","a"] becomes
    /// ["a","b"]. The input must not be null, and the result is saved only on the next Save().
    /// </summary>
    public void SetEquippedGachapon(string[] equippedPubs)
    {
        // This removes duplicates that may have been buggy.
        List<string> newEquippedPubs = new List<string>();
        for (int i = 0; i < equippedPubs.Length; i++)
        {
            if (newEquippedPubs.Contains(equippedPubs[i]))
            {
                continue;
            }
            newEquippedPubs.Add(equippedPubs[i]);
        }

        saveDataModule.Data.equippedPubs = newEquippedPubs.ToArray();
    }

	/// <returns>Returns -1 if the PUB is not found</returns>
	public int GetGachaponLevel(string gachaponId)
    {
        for (int i = 0; i < saveDataModule.Data.pubInventory.Length; i++)
        {
            if (saveDataModule.Data.pubInventory[i].pubId == gachaponId)
            {
                return saveDataModule.Data.pubInventory[i].pubLevel;
            }
        }
        return -1;
    }

    /// <summary>
    /// Updates every entry with that id, since the loop has no break. An id that is not in the
    /// inventory is not added.
    /// </summary>
    public void SetGachaponLevel(string gachaponId, int level)
    {
        for (int i = 0; i < saveDataModule.Data.pubInventory.Length; i++)
        {
            if (saveDataModule.Data.pubInventory[i].pubId == gachaponId)
            {
                saveDataModule.Data.pubInventory[i].pubLevel = level;
            }
        }
    }

    public bool IsPubAvailable(string gachaponId)
    {
        for (int i = 0; i < this.saveDataModule.Data.pubInventory.Length; i++)
        {
            if (saveDataModule.Data.pubInventory[i].pubId == gachaponId)
            {
                return saveDataModule.Data.pubInventory[i].isAvailable;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns ids in inventory order, and an empty array when the inventory is null.
    /// </summary>
    public string[] GetListOfPubInInventory()
    {
        List<string> allIds = new List<string>();
        if (saveDataModule.Data.pubInventory != null){
            for (int i = 0; i < saveDataModule.Data.pubInventory.Length; i++)
            {
                allIds.Add (saveDataModule.Data.pubInventory[i].pubId);
            }
        }
        return allIds.ToArray();
    }


    public int GetMapPieceNeededToPassGate(int gateId)
    {
        int gatePassportCost = UserProgressHandler.GetInstance().Controller.GetMapPieceNeededToPass(gateId);
        return gatePassportCost;
    }

    public bool DoesGateHaveEnoughMapPieces(int gateId)
    {
        return UserProgressHandler.GetInstance().Controller.CanPassGate(gateId);
    }

    /// <summary>
    /// Acts only on real gates other than the coming-soon node. It marks the gate unlocked and,
    /// when the progress store lists this gate, buys exactly the pieces still needed to pass it. It
    /// then unlocks the level behind the gate whether or not that purchase happened.
    /// </summary>
    public void UnlockGate(int pGateId)
    {
        if (IsNodeAGate(pGateId) && pGateId != LevelDataManager.ComingSoonNodeId)
        {
            int gateCost = LevelDataManager.GetChapterData(pGateId).NumberOfPassportRequired;
            UserProgressHandler.GetInstance().Controller.SetLevelUnlocked(pGateId, true, true);

            var allProgress = PPLSDK.PlayerProgressStore.GetPlayerProgress().AllGateData;
            for (int i = 0; i < allProgress.Count; ++i)
            {
                var item = allProgress[i];
                if (pGateId == item.GateId)
                {
                    UserProgressHandler.GetInstance().Controller.BuyMapPiece(pGateId,
                        UserProgressHandler.GetInstance().Controller.GetMapPieceNeededToPass(pGateId), true);
                    break;
                }
            }
            // we should also unlock the next level ( and not just the nodes behind it)
            // in case the player wants to to go back he wouldn't see the world behind the gate and would think it is coming soon.
            // there would not be the blur effect on the see through maps.
            UnlockLevel(UserProgressHandler.GetInstance().Controller.GetNextLevelId(pGateId));
        }
    }

    /// <summary>
    /// Same guard as UnlockGate. Each call marks the gate unlocked and buys one piece. Once the
    /// controller reports the gate passable, the level behind it is unlocked and the activity feed
    /// records a world unlock, so the final piece triggers both.
    /// </summary>
    public void AddOneBoughtMapPieceToGate(int pGateId)
    {
        if (IsNodeAGate(pGateId) && pGateId != LevelDataManager.ComingSoonNodeId)
        {
            int gateCost = LevelDataManager.GetChapterData(pGateId).NumberOfPassportRequired;
            UserProgressHandler.GetInstance().Controller.SetLevelUnlocked(pGateId, true, true);
            UserProgressHandler.GetInstance().Controller.BuyMapPiece(pGateId, 1, true);

            // if we own the all the pieces then unlock the gate in the process
            if (UserProgressHandler.GetInstance().Controller.CanPassGate(pGateId))
            {
                // we should also unlock the next level ( and not just the nodes behind it)
                // in case the player wants to to go back he wouldn't see the world behind the gate and would think it is coming soon.
                // there would not be the blur effect on the see through maps.
                UnlockLevel(UserProgressHandler.GetInstance().Controller.GetNextLevelId(pGateId));

                DCActivityFeedHelper.GetInstance().UnlockWorld();
                Debug.Log("You unlocked a gate. Yaaaay. God jooooob. Woohoo...");
            }
        }
    }
	
	/// <summary>
	/// Maps the last unlocked node to its chapter and returns that chapter's gate id.
	/// </summary>
	public int GetCurrentChapterGateId() {
		var controller = UserProgressHandler.GetInstance().Controller;
        var lastUnlockedNode = controller.GetLastUnlockedNode(false);
        var chapter = LevelDataManager.GetChapterData(lastUnlockedNode.NodeId);
        return chapter.GateId;
	}

    public bool IsNodeUnlocked(int pNodeId)
    {
        return UserProgressHandler.GetInstance().Controller.IsNodeUnlocked(pNodeId);
    }

    /// <summary>
    /// Passing false locks the node, so this can undo progress as well as add it.
    /// </summary>
    public void SetNodeUnlocked(int pNodeId, bool pIsUnlocked)
    {
        UserProgressHandler.GetInstance().Controller.SetLevelUnlocked(pNodeId, pIsUnlocked, true);
    }
	
	/// <summary>
	/// Writes through the property below, so the chapter number is flushed to PlayerPrefs
	/// immediately.
	/// </summary>
	public void SetPlayerToTheirLatestChapter() {
		var controller = UserProgressHandler.GetInstance().Controller;
        var lastUnlockedNode = controller.GetLastUnlockedNode(false);
        var chapter = LevelDataManager.GetChapterData(lastUnlockedNode.NodeId);
        ChapterWhereThePlayerCurrentlyIs = chapter.ChapterId;
	}
	
    /// <summary>
    /// Chapter numbers start at 1. The getter lifts anything below 1 up to 1, so a missing key
    /// (read as 0) or -3 gives 1, while a stored 4 gives 4. If the read throws, 1 is stored and
    /// returned.
    /// </summary>
    public int ChapterWhereThePlayerCurrentlyIs
    {
        set
        {
            PlayerPrefs.SetInt(CURRENT_CHAPTER, value);
			PlayerPrefs.Save();
        }
        get
        {
			try {
				int chapterNum =  PlayerPrefs.GetInt(CURRENT_CHAPTER);
				if (chapterNum < 1) {
					chapterNum = 1;
				}
				return chapterNum; 
			}catch(Exception){
				ChapterWhereThePlayerCurrentlyIs = 1;
			}
			return 1;
        }
    }

    #region Structures
    /// <summary>
    /// Looks only at the first entry with this id. It is true when that entry has an end date that
    /// parses in TimeFormat, and it does not compare that date with the current time, so a finished
    /// build still counts as begun.
    /// </summary>
    public bool HasStructureConstructionBegan(string pStructureId)
    {
        for (int i = 0; i < saveDataModule.Data.structureSaveData.Length; i++)
        {
            if (saveDataModule.Data.structureSaveData[i].structureId == pStructureId)
            {
                var buildEnd = saveDataModule.Data.structureSaveData[i].buildEndDate;
                if (string.IsNullOrEmpty(buildEnd))
                {
                    // no date was set
                    return false;
                }

                try
                {
                    DateTime buildEndDate = DateTime.ParseExact(buildEnd, PlayerProfile.TimeFormat, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    // unable to parse
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The last entry with this id wins, since the loop has no break. It returns -1 when there is
    /// no entry or no date; otherwise it returns the whole seconds left, truncated and possibly
    /// negative. Example: end 10:05:00, now 10:04:30.4, returns 29. A malformed date throws here,
    /// unlike HasStructureConstructionBegan, which catches the parse.
    /// </summary>
    public float GetRemainingBuildTimeInSeconds(string pStructureId)
    {
        string buildEnd = string.Empty;
        for (int i = 0; i < saveDataModule.Data.structureSaveData.Length; i++)
        {
            if (saveDataModule.Data.structureSaveData[i].structureId == pStructureId)
            {
                buildEnd = saveDataModule.Data.structureSaveData[i].buildEndDate;
            }
        }

        if (string.IsNullOrEmpty(buildEnd))
        {
            // no date was set
            return -1;
        }

        DateTime buildEndDate = DateTime.ParseExact(buildEnd, PlayerProfile.TimeFormat, CultureInfo.InvariantCulture);

        DateTime currentTime = DateTime.Now;

        int buildTimeInSeconds = (int)(buildEndDate - currentTime).TotalSeconds;
        return buildTimeInSeconds;
    }

    /// <summary>
    /// Works like the build-time version, but on the PUB's upgradeEndDate: -1 when no date is set,
    /// otherwise whole seconds left, negative once the upgrade time has passed.
    /// </summary>
    public float GetRemainingPubUpgdradeTimeInSeconds(string pubId)
    {
        string upgradeDate = string.Empty;
        for (int i = 0; i < saveDataModule.Data.pubInventory.Length; i++)
        {
            if (saveDataModule.Data.pubInventory[i].pubId == pubId)
            {
                upgradeDate = saveDataModule.Data.pubInventory[i].upgradeEndDate;
            }
        }

        if (string.IsNullOrEmpty(upgradeDate))
        {
            // no date was set
            return -1;
        }

        DateTime upgradeEndDate = DateTime.ParseExact(upgradeDate, PlayerProfile.TimeFormat, CultureInfo.InvariantCulture);

        DateTime currentTime = DateTime.Now;

        int buildTimeInSeconds = (int)(upgradeEndDate - currentTime).TotalSeconds;
        return buildTimeInSeconds;
    }

    
    /// <summary>
    /// Stores and flushes the time under the structure id plus "_FILL".
    /// </summary>
    public void SetStructureCooldown(string pStructureId, DateTime date)
    {
        string dateString = date.ToString( PlayerProfile.TimeFormat );
        PlayerPrefs.SetString(pStructureId + STRUCTURE_FILL_SUFFIX, dateString);
        PlayerPrefs.Save();

        // Its result is discarded. If no video-ad cooldown is stored yet, this call stores the
        // current time as one.
        GetVideoAdCooldownTimeInSeconds();
    }

    /// <summary>
    /// A null structure list is replaced with an empty one before the search, and a missing id
    /// reads as not built.
    /// </summary>
    public bool IsStructureBuilt(string pStructureId)
    {
        if (saveDataModule.Data.structureSaveData == null)
        {
            saveDataModule.Data.structureSaveData = new DCStructureSaveData[0];
        }

        for (int i = 0; i < saveDataModule.Data.structureSaveData.Length; i++)
        {
            if (saveDataModule.Data.structureSaveData[i].structureId == pStructureId)
            {
                return saveDataModule.Data.structureSaveData[i].isBuilt;
            }
        }
        return false;
    }

    /// <summary>
    /// Updates the first entry with this id, or appends a new entry carrying only the id and end
    /// date. Since arrays cannot grow, the array is rebuilt through a List, and the change persists
    /// on the next Save().
    /// </summary>
    public void SetStructureBuildStatus(string pStructureId, DateTime buildEndTime)
    {
        if (saveDataModule.Data.structureSaveData == null)
        {
            saveDataModule.Data.structureSaveData = new DCStructureSaveData[0];
        }
        var sTime = buildEndTime.ToString( PlayerProfile.TimeFormat );

        for (int i = 0; i < saveDataModule.Data.structureSaveData.Length; i++)
        {
            if (saveDataModule.Data.structureSaveData[i].structureId == pStructureId)
            {
                saveDataModule.Data.structureSaveData[i].buildEndDate = sTime;
                return;
            }
        }
        List<DCStructureSaveData> list = new List<DCStructureSaveData>(saveDataModule.Data.structureSaveData);
        DCStructureSaveData newStructureSaveData = new DCStructureSaveData();
        newStructureSaveData.structureId = pStructureId;
        newStructureSaveData.buildEndDate = sTime;
        list.Add(newStructureSaveData);
        saveDataModule.Data.structureSaveData = list.ToArray();
    }

    /// <summary>
    /// Same find-or-append pattern as the overload above, for the built flag. A new entry gets only
    /// the id and flag.
    /// </summary>
    public void SetStructureBuildStatus(string pStructureId, bool isBuilt)
    {
        if (saveDataModule.Data.structureSaveData == null)
        {
            saveDataModule.Data.structureSaveData = new DCStructureSaveData[0];
        }
        
        for (int i = 0; i < saveDataModule.Data.structureSaveData.Length; i++)
        {
            if (saveDataModule.Data.structureSaveData[i].structureId == pStructureId)
            {
                saveDataModule.Data.structureSaveData[i].isBuilt = isBuilt;
                return;
            }
        }
        List<DCStructureSaveData> list = new List<DCStructureSaveData>(saveDataModule.Data.structureSaveData);
        DCStructureSaveData newStructureSaveData = new DCStructureSaveData();
        newStructureSaveData.structureId = pStructureId;
        newStructureSaveData.isBuilt = isBuilt;
        list.Add(newStructureSaveData);
        saveDataModule.Data.structureSaveData = list.ToArray();
    }
    #endregion

    /// <summary>
    /// A null list is replaced with an empty one, so a missing box reads as not redeemed.
    /// </summary>
    public bool IsMysteryBoxRedeemed(string pBoxId)
    {
        if (saveDataModule.Data.redeemedMysteryBoxes == null)
        {
            saveDataModule.Data.redeemedMysteryBoxes = new string[0];
        }
        for (int i = 0; i < saveDataModule.Data.redeemedMysteryBoxes.Length; i++)
        {
            if (saveDataModule.Data.redeemedMysteryBoxes[i] == pBoxId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the id only when it is absent and being redeemed, and removes it only when it is
    /// present and being un-redeemed; the other two cases leave the list as it was. Adding only
    /// absent ids keeps each id at most once, so List.Remove, which drops the first match, clears
    /// it fully.
    /// </summary>
    public void SetMysteryBoxRedeem(string pBoxId, bool isRedeemed)
    {
        if (saveDataModule.Data.redeemedMysteryBoxes == null)
        {
            saveDataModule.Data.redeemedMysteryBoxes = new string[0];
        }

        bool found = false;
        for (int i = 0; i < saveDataModule.Data.redeemedMysteryBoxes.Length; i++)
        {
            if (saveDataModule.Data.redeemedMysteryBoxes[i] == pBoxId)
            {
                found = true;
                break;
            }
        }

        List<string> list = new List<string>(saveDataModule.Data.redeemedMysteryBoxes);

        if (found)
        {
            if (isRedeemed)
            {
                // cool. it's found.
            }
            else
            {
                list.Remove(pBoxId);
            }
        }
        else
        {
            if (isRedeemed)
            {
                list.Add(pBoxId);
            }
        }

        saveDataModule.Data.redeemedMysteryBoxes = list.ToArray();
    }


    /// <summary>
    /// The getter returns 1000 in standalone mode. The setter reports the change against the
    /// current getter value before storing. Example: 40 stored, set to 55 reports 15; set to 30
    /// reports -15. The new value is saved only on the next Save().
    /// </summary>
    public int Pearls
    {
        get
        {
            if (StandAloneMode)
            {
                return 1000;
            }

            return saveDataModule.Data.pearls;
        }
        set
        {
            // 1. we want to track the number of pearls earned from old to new
            var diff = value - this.Pearls;
            DCQuestManager.GetInstance().TrackCollectionOfPearlsPlease(diff);

            // 2. update the actual amount of pearl the user has.
            saveDataModule.Data.pearls = value;
        }
    }

    #region Tutorials
    /// <summary>
    /// The tutorial id itself is the PlayerPrefs key, with no prefix, so it shares one key space
    /// with the structure-owner flags below. A missing key reads as not complete.
    /// </summary>
    public bool IsTutorialComplete(string tutorialTarget)
    {
        if (!PlayerPrefs.HasKey(tutorialTarget))
        {
            return false;
        }
        var res = PlayerPrefs.GetInt(tutorialTarget) == 1;
        return res;
    }

    public void SetTutorialComplete(string tutorialTarget)
    {
        PlayerPrefs.SetInt(tutorialTarget, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only keys that already exist are zeroed. A missing key stays missing, and both cases read as
    /// not complete.
    /// </summary>
    public void ResetTutorial(string tutorialTarget)
    {
        if (!PlayerPrefs.HasKey(tutorialTarget))
        {
            return;
        }
        PlayerPrefs.SetInt(tutorialTarget, 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Level tutorials use the key "Level_" plus their target, event tutorials use the bare target,
    /// and map tutorials use the map id. Every call flushes PlayerPrefs once per tutorial, and
    /// nothing happens without a TutorialPool instance.
    /// </summary>
    public void CompleteAllTutorials()
    {
        if (TutorialPool.Instance != null)
        {
            TutorialPool.Instance.ForEachLevelTutorial(level =>
                {
                    SetTutorialComplete("Level_" + level.target);
                });
            TutorialPool.Instance.ForEachEventTutorial(level =>
            {
                SetTutorialComplete(level.target);
            });
            TutorialPool.Instance.ForEachMapTutorial(map =>
            {
                SetTutorialComplete(map.id);
            });
        }
    }

    /// <summary>
    /// Clears level, event and map tutorials, then sends the player back to chapter 1.
    /// </summary>
    public void ResetAllTutorials()
    {
        ResetLevelTutorials();
        ResetMapTutorials();
        ChapterWhereThePlayerCurrentlyIs = 1;
    }

    public void ResetLevelTutorials()
    {
        if (TutorialPool.Instance != null)
        {
            TutorialPool.Instance.ForEachLevelTutorial(level =>
            {
                ResetTutorial("Level_" + level.target);
            });
            TutorialPool.Instance.ForEachEventTutorial(level =>
            {
                ResetTutorial(level.target);
            });
        }
    }

    public void ResetMapTutorials()
    {
        if (TutorialPool.Instance != null)
        {
            TutorialPool.Instance.ForEachMapTutorial(map =>
            {
                ResetTutorial(map.id);
            });
        }
    }

    /// <summary>
    /// Reads a 0/1 flag stored under the bare structure id.
    /// </summary>
    public bool IsStructureOwnerFreed(string structureId)
    {
        if (!PlayerPrefs.HasKey(structureId))
        {
            return false;
        }
        var res = PlayerPrefs.GetInt(structureId)  == 1;
        return res;
    }

    /// <summary>
    /// Clamps to 0 or 1, e.g. 5 stores 1 and -2 stores 0; the write is not flushed.
    /// </summary>
    public void SetStructureOwnerFreed(string structureId, int isBuilt)
    {
        PlayerPrefs.SetInt(structureId, Mathf.Clamp(isBuilt, 0, 1));
    }

    /// <summary>
    /// A duplicate id is ignored. The new entry comes from the id-only constructor, and the change
    /// is saved on the next Save().
    /// </summary>
    public void AddPUBToInventory(string pubId)
    {
        if (saveDataModule.Data.pubInventory == null)
        {
            saveDataModule.Data.pubInventory = new DCPubInventorySaveData[0];
        }

        var list = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].pubId == pubId)
            {
                // find it. let's just ignore this request then
                return;
            }
        }

        list.Add(new DCPubInventorySaveData(pubId));
        saveDataModule.Data.pubInventory = list.ToArray();
    }

    /// <summary>
    /// Same duplicate rule as the overload above; a new entry also gets the given level.
    /// </summary>
    public void AddPUBToInventory(string pubId, int pubLevel)
    {
        if (saveDataModule.Data.pubInventory == null)
        {
            saveDataModule.Data.pubInventory = new DCPubInventorySaveData[0];
        }

        var list = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].pubId == pubId)
            {
                // find it. let's just ignore this request then
                return;
            }
        }

        var newItem = new DCPubInventorySaveData(pubId);
        newItem.pubLevel = pubLevel;
        list.Add(newItem);
        saveDataModule.Data.pubInventory = list.ToArray();
    }

    /// <summary>
    /// Cutscene flags use the "CUTSCENE_" prefix plus the id, and are read as 1 for finished. None
    /// of these cutscene writes are flushed.
    /// </summary>
    public bool IsCutsceneFinished(string id)
    {
        if (!PlayerPrefs.HasKey("CUTSCENE_" + id))
        {
            return false;
        }

        return PlayerPrefs.GetInt("CUTSCENE_" + id) == 1;
    }

    public void ResetCutscene(string id)
    {
        if (!PlayerPrefs.HasKey("CUTSCENE_" + id))
        {
            return;
        }

        PlayerPrefs.SetInt("CUTSCENE_" + id, 0);
    }

    public void CompleteCutscene(string id)
    {
        PlayerPrefs.SetInt("CUTSCENE_" + id, 1);
    }
    #endregion

    public int GetMaxMana()
    {
        return saveDataModule.Data.maxMana;
    }

    public void SetMaxMana(int mana)
    {
        saveDataModule.Data.maxMana = mana;
    }

    public void SetGachaExtraSlots(int count)
    {
        saveDataModule.Data.extraPUBSlot = count;
    }

    #region PUB Fusion
    /// <summary>
    /// For every entry with this id, it marks the PUB unavailable, sets the end time to now plus
    /// the data's upgrade time for its current level, and unequips it. The list holds the same
    /// entry objects as the saved array, so changes through it persist without writing the list
    /// back. The index is level minus 1, so level 1 reads element 0. isPubFound starts true and is
    /// cleared on a match, so the error is logged only when nothing matched.
    /// </summary>
    public void StartPubUpgrade(string pubId)
    {
        var pubList = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
        var isPubFound = true;
        for (int i = 0; i < pubList.Count; i++)
        {
            if (pubList[i].pubId == pubId)
            {
                pubList[i].isAvailable = false;
                var pubLevel = this.GetGachaponLevel(pubId);
                var dateEnd = DateTime.Now;
                // TimeSpan takes hours, minutes and seconds, and seconds above 59 carry over, so
                // 3600 adds one hour.
                dateEnd = dateEnd.Add(new TimeSpan(
                    0,
                    0,
                    DCGachaponDataManager.GetInstance().GetGachaponData(pubId).upgradeTimeInSeconds[pubLevel - 1]
                    ));
                pubList[i].upgradeEndDate = dateEnd.ToString(PlayerProfile.TimeFormat);

                var lst = new List<string>( GetCurrentlyEquippedPubs() );
                // now we remove this from the equipped PUB.
                var locInt = lst.IndexOf(pubId);
                if (locInt >= 0)
                {
                    lst.RemoveAt(locInt);
                }

                SetEquippedGachapon(lst.ToArray());
                
                isPubFound = false;
            }
        }

        if (isPubFound)
        {
            Debug.LogError("Error: I CANNOT FIND THAT FISH!");
        }

        Save();
    }


    /// <summary>
    /// Moves the end date to now while leaving the PUB unavailable. The remaining time then reads 0
    /// or less, but the level and availability change only in CompletePubUpgrade.
    /// </summary>
    public void RemovePubUpgradeWaitTime(string pubId)
    {
        var pubList = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
        var isPubFound = true;
        for (int i = 0; i < pubList.Count; i++)
        {
            if (pubList[i].pubId == pubId)
            {
                pubList[i].isAvailable = false;
                var pubLevel = this.GetGachaponLevel(pubId);
                var dateEnd = DateTime.Now;
                pubList[i].upgradeEndDate = dateEnd.ToString(PlayerProfile.TimeFormat);
                isPubFound = false;
            }
        }

        if (isPubFound)
        {
            Debug.LogError("Error: I CANNOT FIND THAT FISH!");
        }

        Save();
    }

    /// <summary>
    /// The first matching entry gets its end date set to now, becomes available and gains one level
    /// (2 becomes 3), and the record is saved. When nothing matches, an error is logged and the
    /// record is still saved.
    /// </summary>
    public void CompletePubUpgrade(string pubId)
    {
        var pubList = new List<DCPubInventorySaveData>(saveDataModule.Data.pubInventory);
        for (int i = 0; i < pubList.Count; i++)
        {
            if (pubList[i].pubId == pubId)
            {
                pubList[i].isAvailable = false;
                var pubLevel = this.GetGachaponLevel(pubId);
                var dateEnd = DateTime.Now;
                pubList[i].upgradeEndDate = dateEnd.ToString(PlayerProfile.TimeFormat);
                pubList[i].isAvailable = true;
                pubList[i].pubLevel++;    // here we increment 
                Save();
                return;
            }
        }
        Debug.LogError("Error: I CANNOT FIND THAT FISH!");
        Save();
    }

    /// <summary>
    /// Two base slots plus the stored extra, e.g. 3 extra gives 5. The local name hides the field
    /// and reads through the singleton.
    /// </summary>
    public int GetNumberOfPubSlots()
    {
        // default is 2
        int numberOfSlots = 2;

        // Add gacha expansion count
        var saveDataModule = PlayerProfile.GetInstance().GetPlayerSavedData();
        numberOfSlots += saveDataModule.Data.extraPUBSlot;

        return numberOfSlots;
    }
    #endregion

    #region Misc Flags
    /// <summary>
    /// Replaces null data with defaults and a null flag dictionary with an empty one, so every flag
    /// accessor below sees a usable dictionary.
    /// </summary>
    private MiscFlagsSaveData MiscFlags
    {
        get
        {
            if (miscFlagsModule.Data == null)
            {
                miscFlagsModule.GenerateDefaultData();
            }
            if (miscFlagsModule.Data.gameFlags == null)
            {
                miscFlagsModule.Data.gameFlags = new Dictionary<string, bool>();
            }
            return miscFlagsModule.Data;
        }
    }

    /// <summary>
    /// A missing key and a stored false both read as false.
    /// </summary>
    public bool GetMiscFlag(string flagId)
    {
        bool flag;
        return MiscFlags.gameFlags.TryGetValue(flagId, out flag) && flag;
    }

    /// <summary>
    /// Saves the flags module at once, unlike the save-data setters, which wait for Save().
    /// </summary>
    public void SetMiscFlag(string flagId, bool value)
    {
        MiscFlags.gameFlags[flagId] = value;
        miscFlagsModule.Save();
    }

    public bool WasSharedAlready(string shareId)
    {
        return GetMiscFlag(MiscFlagsIDS.SHARE_FLAG + shareId);
    }

    public void SetIsShared(string shareId)
    {
        SetMiscFlag(MiscFlagsIDS.SHARE_FLAG + shareId, true);
    }

    public bool IsPromoRedeemed(string promoCode)
    {
        return GetMiscFlag(MiscFlagsIDS.PROMO_FLAG + promoCode);
    }

    public void RedeemedPromo(string promoCode)
    {
        SetMiscFlag(MiscFlagsIDS.PROMO_FLAG + promoCode, true);
    }

    /// <summary>
    /// Returns achievement ids with the prefix stripped, taken only from true flags, e.g. prefix +
    /// "x" = true gives "x". The order follows dictionary enumeration.
    /// </summary>
    public string[] GetAchievementsClaimed()
    {
        List<string> claimed = new List<string>();
        foreach (KeyValuePair<string, bool> flag in MiscFlags.gameFlags)
        {
            if (flag.Value && flag.Key.StartsWith(MiscFlagsIDS.ACHIEVEMENT_CLAIMED_FLAG))
            {
                claimed.Add(flag.Key.Substring(MiscFlagsIDS.ACHIEVEMENT_CLAIMED_FLAG.Length));
            }
        }
        return claimed.ToArray();
    }

    /// <summary>
    /// Replaces the list of achievements whose reward was claimed.
    /// </summary>
    public void SetAchievementsClaimed(string[] achievementIds)
    {
        // The keys are copied first so that entries can be assigned without enumerating the
        // dictionary itself. Old claims are set to false rather than removed, then the given ids
        // are set to true and saved once.
        List<string> keys = new List<string>(MiscFlags.gameFlags.Keys);
        foreach (string key in keys)
        {
            if (key.StartsWith(MiscFlagsIDS.ACHIEVEMENT_CLAIMED_FLAG))
            {
                MiscFlags.gameFlags[key] = false;
            }
        }
        foreach (string achievementId in achievementIds)
        {
            MiscFlags.gameFlags[MiscFlagsIDS.ACHIEVEMENT_CLAIMED_FLAG + achievementId] = true;
        }
        miscFlagsModule.Save();
    }
    #endregion

    #region Daily Rewards
    /// <summary>
    /// Number of days of the current streak that are over: each claimed one, and a missed day that
    /// can still be caught up.
    /// </summary>
    public int GetPlayerRewardCount()
    {
        return MiscFlags.dailyRewardsCount;
    }

    /// <summary>
    /// Adds one and saves at once; ResetDailyRewardsProgress below sets the count back to 0, also
    /// saving at once.
    /// </summary>
    public void ProgressDailyRewards()
    {
        MiscFlags.dailyRewardsCount++;
        miscFlagsModule.Save();
    }

    public void ResetDailyRewardsProgress()
    {
        MiscFlags.dailyRewardsCount = 0;
        miscFlagsModule.Save();
    }

    /// <summary>
    /// Records this login and returns the number of calendar days since the previous one
    /// (0 when the player already logged in today). With one day of a streak missed in between
    /// (2 days), that day is over too: the current day is the one after it, and the missed day is
    /// the catch-up's. With no day claimed yet there is nothing to catch up: that counts as 1 day,
    /// and the current day stays day 1.
    /// </summary>
    public int GetDaysFromLastLogin()
    {
        DateTime now = DateTime.Now;
        DateTime lastLogin;
        int days = 1;
        // Counts calendar days, not 24-hour spans: last login yesterday at 23:50 and now at 00:10
        // gives 1. A missing or unparseable date leaves days at 1.
        if (DateTime.TryParse(MiscFlags.lastRewardDate, out lastLogin))
        {
            days = (now.Date - lastLogin.Date).Days;
        }
        if (days == 2)
        {
            if (MiscFlags.dailyRewardsCount > 0)
            {
                // This extra increment counts the missed day as over, on top of the days already
                // claimed.
                MiscFlags.dailyRewardsCount++;
            }
            else
            {
                days = 1;
            }
        }

        // Stored in the default current-culture format rather than TimeFormat, and read back above
        // with TryParse in the current culture. Because it is overwritten on each call, a second
        // call on the same day returns 0.
        MiscFlags.lastRewardDate = now.ToString();
        miscFlagsModule.Save();
        return days;
    }
    #endregion

    /// <summary>
    /// End of the unlimited hearts time ("O" format), empty when none was bought.
    /// </summary>
    public string UnliHeartsEnd
    {
        get
        {
            return saveDataModule.Data.unliHeartsEnd;
        }
        set
        {
            saveDataModule.Data.unliHeartsEnd = value;
        }
    }

    #region Focus System
    /// <summary>
    /// Focus flags use the "MAP_FOCUS_" prefix, are not flushed and read as 1 for completed.
    /// </summary>
    public bool IsFocusCompleted(string id)
    {
        if (!PlayerPrefs.HasKey("MAP_FOCUS_" + id))
        {
            return false;
        }

        return PlayerPrefs.GetInt("MAP_FOCUS_" + id) == 1;
    }

    public void SetFocusCompleted(string id)
    {
        PlayerPrefs.SetInt("MAP_FOCUS_" + id, 1);
    }

    /// <summary>
    /// Writes 0 even when the key does not exist, unlike ResetTutorial and ResetCutscene, which
    /// leave missing keys alone.
    /// </summary>
    public void ResetFocus(string id)
    {
        PlayerPrefs.SetInt("MAP_FOCUS_" + id, 0);
    }
    #endregion
}
