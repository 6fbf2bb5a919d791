/*
 * Keeps one player's level and gate progress consistent with the level configuration and chapter
 * data, and answers queries about it. Each node id belongs to either a level or a gate, and
 * UserProgress.IsGateLevel decides which list a lookup uses. Whenever a progress model is set,
 * validation trims out-of-range nodes, unlocks the node after the last unlocked one if it has been
 * earned, and makes earlier gates passable. Unlocks, new high scores and play counts raise events
 * for subscribers, while map pieces and boosters go straight to PPLSDK.PlayerProgressStore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class UserProgressController
{
    private UserProgress userProgress;
    private AdventureData adventureData;
    private List<LevelData> levelDataPack;

	public event Action<int> LevelUnlockEvent;
	public event Action<int> GateUnlockEvent;
	public event Action<int> IncreasePlayCountEvent;
	public event Action<int, int> SetScoreEvent;

    public UserProgressController(UserProgress userProgress, AdventureData adventureData, List<LevelData> levelDataPack)
    {
        this.userProgress = userProgress;
        this.adventureData = adventureData;
        this.levelDataPack = levelDataPack;
        validateUserProgress();
    }

    /// <summary>
    /// Replacing the model revalidates it, which may unlock nodes and fire events. Changing the
    /// level data pack below does not revalidate.
    /// </summary>
    public void SetUserDataModel(UserProgress userData)
    {
        this.userProgress = userData;
        validateUserProgress();
    }

    public void SetLevelDataPack(List<LevelData> levelDataPack)
    {
        this.levelDataPack = levelDataPack;
    }

    /// <summary>
    /// Runs on construction and whenever the model is replaced. It returns false after only the
    /// trimming step when no level data pack is set.
    /// </summary>
    private bool validateUserProgress()
    {
        // Levels at or past ComingSoonNodeId and gates at or past LastGateNodeId are dropped
        // before anything else reads the lists.
        userProgress.UserLevelList.RemoveAll(l => l.NodeId >= LevelDataManager.ComingSoonNodeId);
        userProgress.UserGateList.RemoveAll(g => g.NodeId >= LevelDataManager.LastGateNodeId);

        if (levelDataPack == null || userProgress == null)
        {
            return false;
        }

        UserNode lastNode = GetLastUnlockedNode();

        Debug.Log("Last Node "+lastNode.NodeId); 

        int[] passableGateList = null;

        // When the last unlocked node id is 0, the node after it is unlocked with no condition.
        if (lastNode.NodeId == 0)
        {
            UnlockNextLevel(lastNode.NodeId);
            passableGateList = adventureData.FindAll(a => a.LastLevelId < lastNode.NodeId).Select(g=>g.GateId).ToArray();
        }
        else if (lastNode is UserLevel)
        {
            UserLevel lastLevel = lastNode as UserLevel;
            // A level opens its next node once its high score reaches the first score target,
            // which is the one-star threshold in GetLevelStar. Gates whose chapter ends before
            // this level count as behind the player; for example, last level 25 covers the gate of
            // a chapter ending at 20.
            if (lastLevel.HighScore >= levelDataPack.Find(m => m.id == lastLevel.NodeId).scoreTarget[0])
            {
                UnlockNextLevel(lastLevel.NodeId);

            }
            passableGateList = adventureData.FindAll(a => a.LastLevelId < lastNode.NodeId).Select(g => g.GateId).ToArray();
        }
        else if (lastNode is UserGate)
        {
            UserGate lastGate = lastNode as UserGate;
            // A gate opens the next chapter once its bought plus friend map pieces reach the
            // chapter's required count. Only gates with smaller ids count as behind it.
            if (lastGate.BoughtMapPieces + lastGate.FriendMapPieceList.Count >= adventureData.Find(a => a.GateId == lastGate.NodeId).NumberOfPassportRequired)
            {
                UnlockNextLevel(lastGate.NodeId);
            }
            passableGateList = adventureData.FindAll(a => a.GateId < lastNode.NodeId).Select(g => g.GateId).ToArray();
        }
		else
		{
			Debug.Log ("Mismatch last node type");
		}

		// Each gate behind the player that cannot yet be passed is unlocked, which fires
		// GateUnlockEvent. It is then given 3 bought map pieces without reporting to the server.
		foreach (int gateIdCanPass in passableGateList)
        {
            if (!CanPassGate(gateIdCanPass))
            {
                SetLevelUnlocked(gateIdCanPass, true);
                BuyMapPiece(gateIdCanPass, 3);
            }
        }

        return true;
	}

	public UserNode GetUserNode(int nodeId)
	{
		if (!UserProgress.IsGateLevel(nodeId))
		{
			return userProgress.UserLevelList.Find (l => l.NodeId == nodeId);
		}
		else
		{
			return userProgress.UserGateList.Find(l => l.NodeId == nodeId);
		}
	}

	public bool IsNodeUnlocked(int nodeId)
	{
		UserNode node = GetUserNode (nodeId);
		if (node == null)
		{
			return false;
		}
		return node.Unlocked;
	}

	/// <summary>
	/// At least one level must be unlocked, because Last throws otherwise. The last unlocked gate
	/// is returned only while its chapter's last level is not below the last unlocked level. For
	/// example, if level 20 ends that chapter and is the last unlocked level, the gate is returned;
	/// if level 21 is unlocked, level 21 is returned.
	/// </summary>
	public UserNode GetLastUnlockedNode(bool isJustLevel = false)
	{
		UserLevel lastLevel = userProgress.UserLevelList.OrderBy(n=>n.NodeId).Last(m => m.Unlocked);

        if (isJustLevel)
        {
            return lastLevel;
        }

        UserGate lastGate = userProgress.UserGateList.OrderBy(n => n.NodeId).LastOrDefault(m => m.Unlocked);
		if (lastGate == null)
        {
			return lastLevel;
        }

		ChapterData chapterData = adventureData.Find (m => m.GateId == lastGate.NodeId);
		if (chapterData.LastLevelId < lastLevel.NodeId)
		{
			return lastLevel;
		}

		return lastGate;
	}

	public int GetLastUnlocedkWorldId()
	{
		return LevelDataManager.GetWorldIdByLevelId(GetLastUnlockedNodeId());
	}

	public int GetLastUnlockedNodeId(bool isJustLevel = false)
	{
		UserNode lastNode = GetLastUnlockedNode(isJustLevel);
		int result = lastNode.NodeId;
		return result;
	}

	/// <summary>
	/// A gate steps back to its chapter's last level, or to itself if the gate is unknown. A
	/// chapter's first level steps back to the previous chapter's gate by list order, and the first
	/// chapter's first level returns itself. Any other level returns levelId - 1.
	/// </summary>
	public int GetPreviousLevelId(int levelId)
	{
		if (UserProgress.IsGateLevel(levelId))
		{
            ChapterData chapterData = adventureData.Find(m => m.GateId == levelId);

            if (chapterData == null)
            {
                return levelId;
            }            

			return chapterData.LastLevelId;
		}

		ChapterData chapterData2 = adventureData.Find(m => m.FirstLevelId == levelId);
		if (chapterData2 != null)
		{
			int chapterDataIndex = adventureData.IndexOf(chapterData2);
			if (chapterDataIndex > 0 && chapterDataIndex < adventureData.Count)
			{
				ChapterData prvChapterData = adventureData[chapterDataIndex - 1];
				return prvChapterData.GateId;
			}
			return chapterData2.FirstLevelId;
		}
		return levelId - 1;
	}

	/// <summary>
	/// A gate moves to the first level of the chapter whose ChapterId is one higher, so both the
	/// gate and that chapter must exist in adventureData. For example, if level 20 ends a chapter,
	/// 20 gives that chapter's gate and 19 gives 20.
	/// </summary>
	public int GetNextLevelId(int levelId)
	{
		if (UserProgress.IsGateLevel(levelId))
		{
            ChapterData chapterData = adventureData.Find(m => m.GateId == levelId);
            int chapterId = chapterData.ChapterId;
            return adventureData.Find(m => m.ChapterId == chapterId + 1).FirstLevelId;
		}

		ChapterData chapterData2 = adventureData.Find(m => m.LastLevelId == levelId);
		if (chapterData2 != null)
		{
			return chapterData2.GateId;
		}

		return levelId + 1;
	}

	public int UnlockNextLevel(int levelId)
	{
		int nextNodeId = GetNextLevelId(levelId);
		SetLevelUnlocked(nextNodeId, true);
		return nextNodeId;
	}

	/// <summary>
	/// Creates the entry if the id is missing. The event fires on every call, even when the state
	/// does not change. Bulk operations pass false, so no event fires and UserProgressHandler
	/// writes nothing to the store.
	/// </summary>
	public void SetLevelUnlocked(int levelId, bool unlocked, bool toFireDataChangeEvent = true)
	{
		if (!UserProgress.IsGateLevel(levelId))
		{
			UserLevel level = userProgress.UserLevelList.Find (m => m.NodeId == levelId);
            if (level == null)
			{
				Debug.Log("add level " + levelId);
				userProgress.UserLevelList.Add(new UserLevel(levelId, unlocked));
			}
            else
			{
				level.Unlocked = unlocked;
			}

			if (toFireDataChangeEvent && LevelUnlockEvent != null)
			{
				LevelUnlockEvent(levelId);
			}
		}
		else
		{
			UserGate gate = userProgress.UserGateList.Find(m => m.NodeId == levelId);
			if (gate == null)
			{
                Debug.Log("add gate "+levelId);
				userProgress.UserGateList.Add(new UserGate(levelId, unlocked));
			}
			else
			{
                gate.Unlocked = unlocked;
			}

            if (toFireDataChangeEvent && GateUnlockEvent != null)
			{
				GateUnlockEvent(levelId);
			}
		}
	}

	public bool SetLevelHighScore(int levelId, int highScore)
	{
		UserLevel userLevel = userProgress.UserLevelList.Find(m => m.NodeId == levelId);
		if (userLevel == null)
		{
            Debug.LogError("Cannot set score. No level data for level id:" + levelId);
            return false;
		}

		// Only a strictly higher score is stored and announced: with 500 stored, 500 returns false
		// and 600 returns true.
		if (userLevel.HighScore >= highScore)
		{
			return false;
		}

		userLevel.HighScore = highScore;

		if (SetScoreEvent != null)
		{
			SetScoreEvent(levelId, highScore);
		}

		return true;
	}

	public int GetLevelHighScore(int levelId)
	{
		UserLevel userLevel = userProgress.UserLevelList.Find(m => m.NodeId == levelId);
		if (userLevel != null)
		{
			return userLevel.HighScore;
		}
		return 0;
	}

	public void IncreaseLevelPlayCount(int levelId)
	{
		UserLevel userLevel = userProgress.UserLevelList.Find(m => m.NodeId == levelId);
		if (userLevel != null)
		{
			userLevel.PlayCount++;
			if (IncreasePlayCountEvent != null)
			{
				IncreasePlayCountEvent(levelId);
			}
		}
		else
		{
			Debug.LogWarning("User Level " + levelId + "Not Found");
		}
	}

	public int GetLevelPlayCount(int levelId)
	{
		UserLevel userLevel = userProgress.UserLevelList.Find(m => m.NodeId == levelId);
		if (userLevel != null)
		{
			return userLevel.PlayCount;
		}
		return 0;
	}

    /// <summary>
    /// Updates both the local gate and the store, passing reportToServer through to the store.
    /// </summary>
    public void BuyMapPiece(int gateId, int mapPieces, bool reportToServer = false)
	{
		UserGate gate = userProgress.UserGateList.Find(m => m.NodeId == gateId);
		if (gate != null)
		{
			gate.BuyMapPieces(mapPieces);
            PPLSDK.PlayerProgressStore.BuyMapPieces(gateId, mapPieces, reportToServer);
		}
		else
		{
			Debug.LogWarning("User Gate Level " + gateId + "Not Found");
		}
	}

	public void AddFriendMapPiece(int gateId, string friendId)
	{
		UserGate gate = userProgress.UserGateList.Find(m => m.NodeId == gateId);
		if (gate != null)
		{
            // Once a gate can be passed, further friend pieces are ignored. A piece is added
            // locally only when the store's call returns true.
            if (CanPassGate(gate))
            {
                return;
            }

            if (PPLSDK.PlayerProgressStore.AddFriendMapPiece(gateId, friendId))
            {
                gate.AddMapPiece(friendId); 
            }
		}
		else
		{
			Debug.LogWarning("User Gate Level " + gateId + "Not Found");
		}
	}

	public int GetMapPieceNeededToPass(int gateId)
	{
		UserGate gate = userProgress.UserGateList.Find(m => m.NodeId == gateId);
		if (gate != null)
		{
			ChapterData chapterData = adventureData.Find (m => m.GateId == gateId);
			// Clamped at zero: 3 required with 1 friend piece and 1 bought piece gives 1, while 2
			// and 2 give 0.
			int result = chapterData.NumberOfPassportRequired - gate.FriendMapPieceList.Count - gate.BoughtMapPieces;
			return (result > 0) ? result : 0;
		}
		else
		{
			Debug.LogWarning("User Gate Level " + gateId + "Not Found");
		}
		return 0;
	}

	public LottoResult SetupLotto(ILottoGenerator lottoGenerator)
	{
		bool result = lottoGenerator.GetLottoResult();
		// Stores the finish time and outcome joined by a semicolon. The time is written with
		// DateTime.ToString and read back with DateTime.Parse, both in the current culture.
		DateTime finishDate = DateTime.UtcNow.AddHours(lottoGenerator.WaitingTimeInHour());
		PersistentStorage.SetString("Lotto", finishDate.ToString() + ";" + result);
		return new LottoResult {Result = result, EndTime = finishDate, Status = LottoResult.LottoStatus.Pending};
	}

	public LottoResult GetLottoResult()
	{
		LottoResult lottoResult = new LottoResult();
		if (!PersistentStorage.Exists("Lotto"))
		{
			lottoResult.Status = LottoResult.LottoStatus.NoLotto;
		}
		else
		{
			string lottoString = PersistentStorage.GetString("Lotto");
			string lottoTimeString = lottoString.Split(';')[0];
			// The parsed time is compared with DateTime.UtcNow, matching the UTC time stored by
			// SetupLotto. The outcome is read even while the lotto is pending, and EndTime is set
			// only in that case.
			DateTime lottoTime = DateTime.Parse(lottoTimeString);
			lottoResult.Result = bool.Parse(lottoString.Split(';')[1]);
			if (lottoTime > DateTime.UtcNow)
			{
				lottoResult.Status = LottoResult.LottoStatus.Pending;
				lottoResult.EndTime = lottoTime;
			}
			else
			{
				lottoResult.Status = LottoResult.LottoStatus.Finished;
			}
		}

		return lottoResult;
	}

	public void ClearLotto()
	{
		PersistentStorage.DeleteKey("Lotto");
	}

    public bool CanPassGate(int gateId)
    {
        UserGate gate = userProgress.UserGateList.Find(m => m.NodeId == gateId);
        return CanPassGate(gate);
    }
	/// <summary>
	/// A null gate cannot be passed; otherwise the gate's chapter must exist in adventureData.
	/// </summary>
	public bool CanPassGate(UserGate gate)
	{
		if (gate != null)
		{
			ChapterData chapterData = adventureData.Find (m => m.GateId == gate.NodeId);
			return gate.FriendMapPieceList.Count + gate.BoughtMapPieces >= chapterData.NumberOfPassportRequired;
		}
		return false;
	}

    /// <summary>
    /// Levels get stars from three ascending score targets, and -1 means the stored high score is
    /// used. Targets 1000, 2000 and 3000 with a score of 2500 give 2 stars. Gates count their map
    /// pieces, capped at 3.
    /// </summary>
    public int GetLevelStar(int levelId, int compareScore = -1)
	{
		if (!UserProgress.IsGateLevel(levelId))
		{
			LevelData levelConfig = levelDataPack.Find(m => m.id == levelId);
			if (levelConfig == null)
			{
                return 0;
			}

			if (compareScore == -1)
			{
				UserLevel userLevel = userProgress.UserLevelList.Find (m => m.NodeId == levelId);
				if (userLevel == null) {
					return 0;
				}
				compareScore = userLevel.HighScore;
			}

			// compare star and score target
			if (levelConfig.scoreTarget[0] > compareScore)
			{
				return 0;
			}
			if (levelConfig.scoreTarget[1] > compareScore)
			{
				return 1;
			}
			if (levelConfig.scoreTarget[2] > compareScore)
			{
				return 2;
			}
			return 3;
		}
		else
		{
			UserGate gate = userProgress.UserGateList.Find (g => g.NodeId == levelId);
			if (gate == null)
			{
                return 0;
			}
            int gateScore = gate.BoughtMapPieces + gate.FriendMapPieceList.Count;
            return (gateScore < 3) ? gateScore : 3;
		}
	}

	/// <summary>
	/// A fresh start means level 1 is the last unlocked node and has never been played.
	/// </summary>
	public bool IsFreshStart()
	{
		bool result = (GetLastUnlockedNodeId() == 1);
		result = (result && GetLevelPlayCount(1) == 0);
		return result;
	}

	public string[] GetPermanentBoosters()
	{
		return userProgress.PermanentBoosterList.ToArray();
	}

	/// <summary>
	/// The local list keeps no duplicates, but the store is told on every call.
	/// </summary>
	public void AddPermanentBooster(string pBooster)
	{
		if (!userProgress.PermanentBoosterList.Contains(pBooster))
		{
			userProgress.PermanentBoosterList.Add(pBooster);
		}
		PPLSDK.PlayerProgressStore.AddPermanentBooster(pBooster);
	}

	/// <summary>
	/// Raises no events. Unlocks levels up to and including ComingSoonNodeId, plus every chapter's
	/// gate.
	/// </summary>
	public void UnlockAllLevel()
	{
		foreach(LevelData levelData in levelDataPack)
		{
			if (levelData.id <= LevelDataManager.ComingSoonNodeId)
			{
				SetLevelUnlocked(levelData.id, true, false); 
			}
		}
		foreach(ChapterData worldData in adventureData)
		{
			SetLevelUnlocked(worldData.GateId, true, false); 
		}
	}

	/// <summary>
	/// Unlocks levels only; gates keep their current state.
	/// </summary>
	public void UnlockAllLevelToLevelId(int levelId)
	{
		foreach(LevelData levelData in levelDataPack)
		{
			if (levelData.id <= levelId)
			{
				SetLevelUnlocked(levelData.id, true, false); 
			}
		}	
	}

	/// <summary>
	/// Level 1 stays unlocked, so GetLastUnlockedNode still finds a level. Gates are left as they
	/// are, and no events fire.
	/// </summary>
	public void LockAllLevel()
	{
		foreach(LevelData levelData in levelDataPack)
		{
			if (levelData.id <= LevelDataManager.ComingSoonNodeId && levelData.id != 1)
			{
				SetLevelUnlocked(levelData.id, false, false); 
			}
		}		
	}
}
