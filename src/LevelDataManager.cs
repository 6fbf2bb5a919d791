/*
 * Holds the game's level list and chapter table in static fields and answers lookups between level
 * ids, gate ids, chapters and worlds. Init must run first. It takes the level list from a
 * caller-supplied loader and reads the chapter table from LevelData/AdventureData.json, which also
 * moves the coming-soon and last-gate ids to the values of the last chapter. Node ids up to 10000
 * are resolved by chapter level ranges, and larger ids by chapter gate ids. Most lookups assume
 * the table is loaded and keeps the file's chapter order.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AdventureData : List< ChapterData >
{
	
}

public class ChapterData
{
	[XmlAttribute("ChapterId")]
	public int ChapterId;
	
	[XmlAttribute("NumberOfPassportRequired")]
	public int NumberOfPassportRequired;

	[XmlAttribute("FirstLevelId")]
	public int FirstLevelId;

	[XmlAttribute("LastLevelId")]
	public int LastLevelId;

	[XmlAttribute("HasBoss")]
	public bool HasBoss;

	[XmlAttribute("GateId")]
	public int GateId;
	
	[XmlAttribute("WorldId")]
	public int WorldId;
}


public class LevelData
{
	public int id;
	public string name;
	public List< int > scoreTarget;
	public int objConfig;
	public List<int> targetNumber;
	public string boardName;

	public string backgroundName = "Background1";
	public string bgm = "GAMEPLAY";
};	

public class LevelDataManager
{
	public delegate List< LevelData > DelegateLoadLevelDataPack();

	public static List< LevelData > levelDataPack;
	public static AdventureData adventureData;
	static LevelData selectedLevelData;

	// last gate node id will go to the "Coming Soon node id"
	public static int ComingSoonNodeId = 1;
	/// <summary>
	/// Defaults that apply only when the chapter file fails to load; otherwise
	/// setComingSoonByAdventureData replaces both.
	/// </summary>
	public static int LastGateNodeId = 10001;


	public static void Init ( DelegateLoadLevelDataPack LoadLevelDataPack)
	{			
		levelDataPack =  LoadLevelDataPack();	
		adventureData = LoadAdventureData();
	}

	//Get level data
	public static LevelData GetLevelDataById (int levelId)
	{
		// Returns the first level with this id, or null; levelDataPack must already be set by
		// Init.
		return levelDataPack.Find (delegate ( LevelData m) {
			return m.id == levelId;
		});
	}
	
	//Get level count
	public static int levelCount
	{
		get {
			// Reads LastLevelId from the last chapter in file order, not from the chapter with the
			// highest ChapterId.
			return (adventureData != null) ? adventureData[adventureData.Count-1].LastLevelId : 0; 
		}
	}

	public static void SelectLevelById (int id)
	{
		LevelData data = GetLevelDataById(id); 
		// An unknown id stores null.
		selectedLevelData = data;
	}

	public static LevelData GetSelectedLevelData(){
		return selectedLevelData;
	}

	public static void ClearSelectedLevleData ()
	{
		selectedLevelData = null;
	}

	public static AdventureData LoadAdventureData()
	{
		ChapterData[] chapterDataList =  FileManager.LoadJson<ChapterData[]>("LevelData/AdventureData");

		if(chapterDataList == null) {
			Debug.LogError("AdventureData.json not found. You may need to convert AdventureData.xml to json using Studio Tools->Xml to Json->Typed and convert all type in that menu.");
			return null; 
		}

		AdventureData adventureDataInList = new AdventureData();
		adventureDataInList.AddRange (chapterDataList);  
		// Runs only on a loaded table, so when the file is missing the defaults remain.
		setComingSoonByAdventureData(adventureDataInList);
		return adventureDataInList;
	}

	static void setComingSoonByAdventureData (AdventureData adv)
	{
		// the last chapter will be used to setup the node id of "coming soon node"
		ChapterData lastChapterData = adv.OrderBy(m=> m.ChapterId).Last();
		ComingSoonNodeId = lastChapterData.LastLevelId;
		LastGateNodeId = lastChapterData.GateId;
	}

	// return chapter id from node id
	public static int GetChapterNo (int nodeId)
	{
		Debug.Log("GetCurrentChapterNo " + nodeId);
		if ( adventureData != null){

			// in case the id greater than 10000, treat it as gate and check the matched id with gate id in chapter info
			if ( nodeId > 10000){
				ChapterData data = adventureData.Find(m=> m.GateId == nodeId);
				if (data != null) {
					return data.ChapterId;
				}
			}else{

				// Returns the first chapter in list order whose range reaches the node, so
				// chapters must be listed by ascending LastLevelId. With chapters ending at 15 and
				// 30, node 20 maps to the second.
				ChapterData data = adventureData.Find(m=> nodeId <= m.LastLevelId);
				if (data != null) {
					return data.ChapterId;
				}
			}
		}
		// -1 means there is no table or no matching chapter.
		return -1;
	}

	public static int ChapterCount {
		get {
			return (adventureData != null) ? adventureData.Count : 0;
		}
	}

	public static ChapterData GetChapterData (int nodeId)
	{
		if ( adventureData != null){

			// in case the id greater than 10000, treat it as gate and check the matched id with gate id in chapter info
			if ( nodeId > 10000){
				ChapterData data = adventureData.Find(m=> m.GateId == nodeId);
				if (data != null) {
					return data;
				}
			}else{
				ChapterData data = adventureData.Find(m=> nodeId <= m.LastLevelId);
				if (data != null) {
					return data;
				}
			}
		}

		// Unlike GetChapterNo, a miss here logs an error and returns null.
		Debug.LogError("Node Not found " + nodeId);
		return null;
	}
	public static int GetWorldIdByLevelId (int levelId)
	{
		ChapterData currChapterData = GetChapterData(levelId);

		if (currChapterData != null) {
			return currChapterData.WorldId;
		} else {
			// 0 stands for no chapter found.
			return 0;
		}
	}

	public static int GetLastWorldId ()
	{
		// Returns the highest WorldId in the table and throws if the table is empty or not loaded.
		return adventureData.OrderBy(n=> n.WorldId).Last().WorldId;
	}

	//return all chapter Id in list 
	public static int[] GetChapterIdsByWorldId (int worldId)
	{
		return adventureData.Where(a=> a.WorldId == worldId).Select(c=>c.ChapterId).ToArray();
	}

	public static int GetLastChapterIdByWorldId (int worldId)
	{
		// Last with a predicate throws when no chapter belongs to this world.
		return adventureData.OrderBy(n=> n.ChapterId).Last(m=> m.WorldId == worldId).ChapterId;
	}

	public static int GetFirstChapterIdByWorldId (int worldId)
	{
		return adventureData.OrderBy(n=> n.ChapterId).First(m=> m.WorldId == worldId).ChapterId;
	}

	public static int[] GetGateIdsByWorldId (int worldId)
	{
		return adventureData.FindAll(m=> m.WorldId == worldId).Select(n=> n.GateId).ToArray();
	}

	public static int GetMaxLevelIdByWorldId (int worldId)
	{
		// Relies on list order: the world's last chapter in the file gives the maximum. An unknown
		// world yields null, and reading LastLevelId then throws.
		int maxNodeId = adventureData.FindLast(m=> m.WorldId == worldId).LastLevelId;
		return maxNodeId;
	}

	public static int GetMinLevelIdByWorldId (int worldId)
	{
		// Uses the world's first chapter in file order.
		int minNodeId = adventureData.Find(m=> m.WorldId == worldId).FirstLevelId;
		return minNodeId;
	}
}
