/*
 * Loads the adventure's chapter list and every level file once, on first use, and keeps both in
 * memory for lookups. The private constructor runs the loads in order: chapters from an XML file
 * sorted by chapter id, then a JSON list of level file names whose files each become a raw level
 * record and a converted LevelData. It then hands LevelDataManager a delegate to the converted
 * list and initializes the user progress and item handlers with the loaded data, unless the game
 * scene runs standalone. Later calls read the cached lists to count levels, find raw records and
 * choose a level's objective type.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Contains utility methods to load the adventure and level data files.
/// </summary>
public class AdventureMapLoader
{
    public const string LEVEL_LIST_FILENAME = "LevelList";

    private static AdventureMapLoader _INSTANCE;

    private AdventureData adventData;
    private List<LevelData> levelDataList;
    private List<RawDCLevelData> rawDCLevelDataList;

    /// <summary>
    /// Loading must finish before the handlers are initialized, since UserProgressHandler receives
    /// adventData and levelDataList as they stand at that point.
    /// </summary>
    private AdventureMapLoader()
    {
        LoadAdventureData();
        LoadLevelDataList();

        LevelDataManager.Init(GetLevelDataList);

        // In a standalone game scene the method returns here, so neither progress nor item handler
        // is initialized by this loader.
        if (DiggyCubesGameScene.Instance != null && DiggyCubesGameScene.Instance.StandAlone == true)
        {
            return;
        }

        UserProgressHandler.GetInstance().Initialize(adventData, levelDataList);
        UserItemHandler.GetInstance().Initialize();

    }

    private static string FILE_EXT = ".json";

    /// <summary>
    /// Lazy singleton: the first call runs the constructor and with it all file loading, so that
    /// first call carries the I/O cost.
    /// </summary>
    public static AdventureMapLoader GetInstance()
    {
        if (_INSTANCE == null) _INSTANCE = new AdventureMapLoader();

        return _INSTANCE;
    }

    public AdventureData AdventureDataProperty { get { return adventData; } }

    public List<LevelData> LevelDataList { get { return levelDataList; } }

    public List<LevelData> GetLevelDataList() { return levelDataList; }

    public List<RawDCLevelData> RawDcLevelDataList { get { return rawDCLevelDataList; } }

    /// <summary>
    /// Each chapter counts its inclusive level range plus one gate. For example, a chapter with
    /// FirstLevelId 1 and LastLevelId 20 adds 20 + 1 = 21.
    /// </summary>
    public int NumberOfLevels
    {
        get
        {
            int lvlCount = 0;

            foreach (ChapterData chapData in adventData)
            {
                int chapLevelCount = chapData.LastLevelId - chapData.FirstLevelId + 1;
                lvlCount += chapLevelCount;
                lvlCount++; //for the corresponding chapter gate
            }

            return lvlCount;
        }
    }

    /// <summary>
    /// Linear scan that returns the first record whose numericalID matches, or null if no loaded
    /// level has that id.
    /// </summary>
    public RawDCLevelData GetRawDCLevelData(int numericalId)
    {
        foreach (RawDCLevelData rdclvl in rawDCLevelDataList)
        {
            if (rdclvl.numericalID == numericalId)
                return rdclvl;
        }

        return null;
    }

    /// <summary>
    /// The file is read as XML even though the local is named jsonStr; sorting by ChapterId gives
    /// later enumeration ascending chapter order whatever the file order.
    /// </summary>
    private void LoadAdventureData()
    {
        string jsonStr = FileManager.LoadAppFile("LevelData/AdventureData.xml");
        jsonStr = jsonStr.Trim();

        adventData = XML.DeserializeObject<AdventureData>(jsonStr);

        adventData.Sort((ChapterData c1, ChapterData c2) => { return c1.ChapterId.CompareTo(c2.ChapterId); });
    }

    /// <summary>
    /// Both lists are appended in the same loop, so index i in rawDCLevelDataList and in
    /// levelDataList always describes the same level file, in the order the list file names them.
    /// </summary>
    private void LoadLevelDataList()
    {
        levelDataList = new List<LevelData>();
        rawDCLevelDataList = new List<RawDCLevelData>();
        JsonReaderSettings settings = new JsonReaderSettings();
        settings.TypeHintName = "__Type";
        settings.AllowNullValueTypes = true;

        string jsonStr = FileManager.LoadAppFile("LevelData/Levels/" + LEVEL_LIST_FILENAME + FILE_EXT);

        jsonStr = jsonStr.Trim();

        JsonReader reader = new JsonReader(jsonStr);

        //load level list then load each  
        string[] lvlFnames = reader.Deserialize<string[]>();

        // Each name is a path relative to LevelData/Levels/ and is used as given, extension
        // included.
        foreach (string lvlFname in lvlFnames)
        {
            //load the individual level data	  

            string lvlJsonStr = FileManager.LoadAppFile("LevelData/Levels/" + lvlFname);
            lvlJsonStr = lvlJsonStr.Trim();
            reader = new JsonReader(lvlJsonStr);
            RawDCLevelData rawDcLvlData = reader.Deserialize<RawDCLevelData>();
            rawDCLevelDataList.Add(rawDcLvlData);
            levelDataList.Add(ConvertRawDCLevelDataToLevelData(rawDcLvlData));
        }
    }

    /// <summary>
    /// Order of precedence: an unknown id or no positive goal gives BeatScore; any objective goal
    /// key gives CollectTargetTiles; otherwise the first positive cube goal picks Rescue, then
    /// CollectLitter, then CollectCube. For example, cubesGoals [0, 0, 3] with rescue false and
    /// isLitter true gives CollectLitter.
    /// </summary>
    public DiggyCubesGameScene.LevelObjectiveType DetermineLevelObjectiveType(int pNumericalId)
    {
        RawDCLevelData rdclvl = GetRawDCLevelData(pNumericalId);

        if (rdclvl == null)
        {
            return DiggyCubesGameScene.LevelObjectiveType.BeatScore;
        }

        if (rdclvl.objectiveGoals != null && rdclvl.objectiveGoals.Keys.Count > 0)
        {
            return DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles;
        }
        else if (rdclvl.cubesGoals != null && rdclvl.cubesGoals.Count > 0)
        {
            for (int i = 0, iend = rdclvl.cubesGoals.Count; i < iend; i++)
            {
                if (rdclvl.cubesGoals[i] > 0)
                {
                    if (rdclvl.rescue)
                        return DiggyCubesGameScene.LevelObjectiveType.Rescue;
                    else if (rdclvl.isLitter)
                        return DiggyCubesGameScene.LevelObjectiveType.CollectLitter;
                    else
                        return DiggyCubesGameScene.LevelObjectiveType.CollectCube;
                }
            }
        }
        return DiggyCubesGameScene.LevelObjectiveType.BeatScore;
    }

    /// <summary>
    /// Maps the raw fields onto LevelData; scoreTarget holds the bronze, silver and gold thresholds
    /// at indexes 0, 1 and 2.
    /// </summary>
    public static LevelData ConvertRawDCLevelDataToLevelData(RawDCLevelData rawDcLevelData)
    {
        LevelData data = new LevelData();

        try
        {
            data.id = rawDcLevelData.numericalID;
        }
        catch (Exception)
        {

            UnityEngine.Debug.LogError("Error at");
        }
        data.name = rawDcLevelData.levelName;
        data.scoreTarget = new List<int>(new int[] { rawDcLevelData.scoreBronze, rawDcLevelData.scoreSilver, rawDcLevelData.scoreGold });
        data.objConfig = 0;
        data.targetNumber = rawDcLevelData.cubesGoals;
        data.backgroundName = rawDcLevelData.bgSpriteName;
        data.bgm = rawDcLevelData.bgmName;

        return data;
    }
}
