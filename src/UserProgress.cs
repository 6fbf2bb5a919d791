/*
 * Stores the player's map progress as levels, gates and permanent boosters, and converts it to and
 * from the SDK PlayerProgress type. Reading from a PlayerProgress replaces the level and gate
 * lists but merges boosters into the existing list. Writing back carries only the levels, plus the
 * highest unlocked level ID. Gate IDs are told apart from level IDs by IsGateLevel's threshold.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using System.Security.Cryptography;

public class UserNode
{
	public int NodeId;
	public bool Unlocked;
}

public class UserLevel : UserNode
{
	public UserLevel()
	{
		NodeId = 0;
		Unlocked = false;
		HighScore = 0;
		PlayCount = 0;
	}

	public UserLevel(int levelId, bool unlocked)
	{
		NodeId = levelId;
		Unlocked = unlocked;
		HighScore = 0;
		PlayCount = 0;
	}

	public UserLevel(int levelId, bool unlocked, int highScore, int playCount)
	{
		NodeId = levelId;
		Unlocked = unlocked;
		HighScore = highScore;
		PlayCount = playCount;
	}
	
	public int HighScore;
	public int PlayCount;
}

public class UserGate : UserNode
{
	public UserGate()
	{
		NodeId = 0;
		Unlocked = false;
		FriendMapPieceList = new List<string>();
	}
	
	public UserGate(int gateId, bool unlocked)
	{
		NodeId = gateId;
		Unlocked = unlocked;
		FriendMapPieceList = new List<string>();
	}

	public int BoughtMapPieces;
	public List<string> FriendMapPieceList;
	
	/// <summary>
	/// Appends with no duplicate check, so the same friend can be listed more than once.
	/// </summary>
	public void AddMapPiece(string friendId)
	{
		FriendMapPieceList.Add(friendId);
	}
	
	public void BuyMapPieces(int mapPieces)
	{
		BoughtMapPieces += mapPieces;
	}
}

public class UserProgress : IUserData
{
	public UserProgress()
	{
		UserLevelList = new List<UserLevel>();
		UserGateList = new List<UserGate>();
		PermanentBoosterList = new List<string>();
	}

	public List<UserLevel> UserLevelList;

	public List<UserGate> UserGateList;
	
	public List<string> PermanentBoosterList;
	
	/// <summary>
	/// Appends level 1 as unlocked; on a list that is not empty it adds another entry.
	/// </summary>
	public void GenerateDefaultData()
	{
		//add first level to start
		UserLevelList.Add(new UserLevel(1, true));
	}

	public void GenerateFromPlayerProgress(PlayerProgress playerProgress)
	{
		// A null input leaves every list unchanged.
		if(playerProgress == null) return;
			
		//generate userlevel from playerprogress		
		UserLevelList = new List<UserLevel>();
		foreach(KeyValuePair<int, LevelProgressData> pData in playerProgress.AllLevelsData)
		{
			// Every level found in the progress data is marked unlocked and keeps its score and
			// play count.
			UserLevel userLevel = new UserLevel(pData.Key, true, pData.Value.Score, pData.Value.PlayCount);
			UserLevelList.Add(userLevel);
		}
			
		//generate usergate from playerprogress
		UserGateList = new List<UserGate>();
		foreach(GateProgressData gpData in playerProgress.AllGateData)
		{
			UserGate userGate = new UserGate(gpData.GateId, true);
			userGate.BoughtMapPieces = gpData.BoughtMapPieces;
			// The friend IDs are copied into a new list.
			userGate.FriendMapPieceList = gpData.FriendList.ToList();			
			UserGateList.Add(userGate);
		}
		
		//add last level unlock
		if(!UserLevelList.Exists(m => m.NodeId == playerProgress.LastLevelUnlocked))
		{
			UserLevel ulevel = new UserLevel(playerProgress.LastLevelUnlocked, true, 0, 0);
			UserLevelList.Add(ulevel);
		}

		//add permanent boosters
		foreach(string s in playerProgress.PermanentBoosterList)
		{
			// Boosters merge into the current list without duplicates, unlike the level and gate
			// lists, which are replaced.
			if(!PermanentBoosterList.Contains(s))
			{
				PermanentBoosterList.Add(s);
			}
		}
	}

	public PlayerProgress ConvertToPlayerProgress()
	{
		PlayerProgress playerProgress = new PlayerProgress();
		
		int lastUnlockedLevel = 0;
		
		foreach(UserLevel ul in UserLevelList)
		{
			// Locked levels are also written out; only unlocked ones count toward the last
			// unlocked level.
			playerProgress.AddLevelProgressData(new LevelProgressData(ul.NodeId, ul.HighScore, ul.PlayCount));
			
			if(ul.Unlocked == true && ul.NodeId > lastUnlockedLevel)
			{
				// Picks the highest unlocked ID. With levels 1, 2 and 3 unlocked and 4 locked,
				// this gives 3; with none unlocked it stays 0.
				lastUnlockedLevel = ul.NodeId;
			}
		}
		
		playerProgress.LastLevelUnlocked = lastUnlockedLevel;
		
		return playerProgress;
	}
	
	public static bool IsGateLevel(int levelId)
	{
		// The comparison is strict, so 10000 counts as a level and 10001 as a gate.
		return levelId > 10000;
	}
}
