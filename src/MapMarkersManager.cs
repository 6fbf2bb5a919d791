/*
 * Sets up one chapter's serialized list of cubes. InitializeCubeMarkers stores the chapter id,
 * assigns level and gate ids, enables or locks cubes from player progress, then attaches friends'
 * progress. The chapter's first and last level ids are kept for GetCubeMarkerAtLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapMarkersManager : MonoBehaviour 
{
    [SerializeField] private List<MapCube> cubeList;
	[SerializeField] private int chapterId;
	
	private int firstLevelId;
	private int lastLevelId;
	private int chapterGateId;
	
	private void Awake()
	{
	}
	
	private void OnDestroy()
	{
		this.cubeList.Clear();
		this.cubeList = null;
	}
		
	public void InitializeCubeMarkers(int chapterId)
	{
		this.chapterId = chapterId;
		// Ids must be assigned first, because the progress and friends passes read each cube's
		// LevelNumber.
		this.InitializeCubeLevelNumbers();
		this.ShowCubesFromPlayerProgress();
		this.ShowFriendsProgress();
	}
	

	private void InitializeCubeLevelNumbers()
	{
		AdventureMapLoader mapLoader = AdventureMapLoader.GetInstance();
		
		ChapterData chapDat = null;
		
		// The loop does not break, so if several entries share the id, the last match is used.
		for(int i=0; i<mapLoader.AdventureDataProperty.Count; ++i)
		{
			if(mapLoader.AdventureDataProperty[i].ChapterId == chapterId)
			{
				chapDat = mapLoader.AdventureDataProperty[i];
			}
		}
		
		this.InitializeCubesPerChapter(chapDat, 0);


	}

	private int GetNumberOfLevelsInChapter(ChapterData chapDat, bool includeGate = false)
	{
		// For example, levels 11 to 20 give 10, or 11 with includeGate.
		int numOfLevels = chapDat.LastLevelId - chapDat.FirstLevelId + 1;
		
		if(includeGate)
		{
			numOfLevels++;
		}		
		
		return numOfLevels;
	}
	
	private void InitializeCubesPerChapter(ChapterData chapterData, int startCubeIdx)
	{
		int numOfLevelsInChapter = this.GetNumberOfLevelsInChapter(chapterData, false);
		
		this.firstLevelId = chapterData.FirstLevelId;
		this.lastLevelId = chapterData.LastLevelId;
		this.chapterGateId = chapterData.GateId;
		// A chapter ending on the coming-soon node has one fewer level and a lower lastLevelId.
		// The loop below still writes that node's id, but the gate assignment then overwrites the
		// same slot. For example, 1–10 with 10 as coming soon puts levels 1–9 on cubes 0–8 and the
		// gate on cube 9.
		if(chapterData.LastLevelId == LevelDataManager.ComingSoonNodeId)
		{
			numOfLevelsInChapter--;
			this.lastLevelId --;
		}
		
		for(int i=startCubeIdx,levelId=chapterData.FirstLevelId; i<cubeList.Count && levelId <= chapterData.LastLevelId; ++i,++levelId)
        {
            this.cubeList[i].LevelNumber = levelId;
        }
		
		int gateIdx = startCubeIdx + numOfLevelsInChapter;
        this.cubeList[gateIdx].LevelNumber = chapterData.GateId;
	}
	
	#region Going forwards
	public void ShowCubesFromPlayerProgress()
	{
		PlayerProfile inst = PlayerProfile.GetInstance();
		AdventureMapLoader mapLoader = AdventureMapLoader.GetInstance();
		
		int lastUnlockedLevel = inst.GetLastUnlockedLevel();
        // If the last unlocked node is a gate that already has enough map pieces, it is selected
        // and unlocked past, so the following node becomes the last unlocked.
        if (PlayerProfile.IsNodeAGate(lastUnlockedLevel) && PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(lastUnlockedLevel))
        {
			inst.SelectedLevel = lastUnlockedLevel;
			PlayerProfile.GetInstance().UnlockNextlevel();
			lastUnlockedLevel = inst.GetLastUnlockedLevel();
		}
		
		int numCubes = cubeList.Count;
		// played turns true at the first cube beyond the last unlocked level, or right after the
		// last unlocked cube is set up, and every cube after that is disabled. For example, with
		// last unlocked 7 and cubes 5–9, cubes 5, 6 and 7 are enabled while 8 and 9 are disabled.
		bool played = false;
		for(int i=0;i<numCubes;++i)
		{
			MapCube cube = this.cubeList[i];
			
			if(cube.LevelNumber > lastUnlockedLevel)
			{
				played = true;
			}
			
			if(played==false)
			{
				cube.EnableCube();
				
				if(cube.LevelNumber == LevelDataManager.LastGateNodeId)
				{
					cube.SetAsComingSoon();
				}
				else if(cube.IsGate == true)
				{
					cube.SetAsGate();
				}
				else
				{
					int starsAchieved = inst.GetStarsForLevel(cube.LevelNumber);
					DiggyCubesGameScene.LevelObjectiveType levelObjType = mapLoader.DetermineLevelObjectiveType(cube.LevelNumber);
					
					cube.Initialize(starsAchieved, levelObjType);
				}
				
				
				if(cube.LevelNumber == lastUnlockedLevel)
				{
					played = true;
				}
			}
			else
			{
				cube.DisableCube();	
			}
		}	
	}
	
	public void ShowFriendsProgress()
	{
		// Every cube's friend display is re-initialised before the login check, so it is reset
		// even when offline.
		int cubesCount = this.cubeList.Count;
		for (int i=0; i< cubesCount; ++i) 
		{
			MapCube cube = this.cubeList[i];
			
			cube.InitializeTopFriends();
		}
		
		
		
		// no need to process the rest of the function if player is offline...		
		if(PPLSDK.IsLoggedIn == false)
			return;
		
		FriendProgressList friendsProgress = PPLSDK.FriendStore.GetFriendProgressList();
		
		int numberOfFriends = friendsProgress.Count;
		foreach(FriendProgress friendProgress in friendsProgress)
		{
			if(friendProgress.FriendSocialIds.Length <= 0)
				continue;
			
			// Out-of-chapter levels are clamped by GetCubeMarkerAtLevel, so friends beyond this
			// chapter land on its first or last level cube.
			MapCube cube = this.GetCubeMarkerAtLevel(friendProgress.LevelId);
			if(cube != null)
			{
				cube.AddTopFriends(friendProgress);
			}
		}
	}
	#endregion


	public void DisableAllCubes()
	{
		int numCubes = this.cubeList.Count;
		for(int i=0;i<numCubes;++i)
		{
			this.cubeList [i].DisableCube ();
		}	
	}
	
	public MapCube GetCubeMarkerAtLevel(int pLevelId)
	{
		// Level ids outside firstLevelId..lastLevelId are clamped: with 11–20, 25 becomes 20 and 3
		// becomes 11. Gate ids are searched as given, and null is returned if no cube matches.
		if(pLevelId < 10000)	// only do the check if this is NOT a gate!
		{
			if(pLevelId > lastLevelId || pLevelId < firstLevelId) 
			{
				Debug.LogError("Attempting to retrieve cube marker of level " + pLevelId + "! Giving nearest cube marker.");
				pLevelId = Mathf.Clamp(pLevelId, firstLevelId, lastLevelId);
			}
		}
		
		for(int i=0; i<this.cubeList.Count; ++i)
		{
			if(this.cubeList[i].LevelNumber == pLevelId)
			{
				return this.cubeList[i];
			}
		}
		
		return null;
	}

	public MapCube GetCubeMarkerClosestToLevel(int pLevelId)
	{
		// Expects ascending ids with the gate last and at least two cubes. Below the first id it
		// returns the first cube, and above the second-to-last it returns the last cube; otherwise
		// it looks for an exact match or returns null.
		if(pLevelId < cubeList[0].LevelNumber)
		{
			return cubeList[0];
		}
		else if( pLevelId > cubeList[cubeList.Count-2].LevelNumber) // skip the gate
		{
			return cubeList[cubeList.Count-1];
		}
		
		for(int i=0; i<this.cubeList.Count; ++i)
		{
			if(this.cubeList[i].LevelNumber == pLevelId)
			{
				return this.cubeList[i];
			}
		}
		
		return null;
	}

	
	public void UpdateAllGateViews()
	{
		for(int i=0;i<this.cubeList.Count;++i)
		{
			if(cubeList[i].IsGate == true)
			{
				// Only cubes past the IsGate threshold are refreshed, with updateFromConstruction
				// true so gates that can open show the opening view.
				cubeList[i].UpdateGateView(true);
			}
		}
	}
}
