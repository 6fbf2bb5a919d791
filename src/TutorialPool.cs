/*
 * Loads every tutorial script once and serves lookups. The lazily created Instance runs the
 * constructor, which reads the level, event and map lists in turn. Each list is a JSON array of
 * names, and each name maps to a file under its folder that deserialises into one tutorial. Level
 * tutorials stay in a list searched by target, event tutorials are keyed by target and map
 * tutorials by id. Loading is synchronous, so the first Instance access pays for all the file
 * reads.
 */
using System.Collections.Generic;
using JsonFx.Json;
using System;

public class TutorialPool
{
	// TUTORIAL-KEY
	const string MAP_TUTORIALS_PATH = "Tutorials/AdventureMap/";
	const string EVENT_TUTORIALS_PATH = "Tutorials/GameScene/Events/";
	const string LEVEL_TUTORIALS_PATH = "Tutorials/GameScene/Levels/";
	
	/// <summary>
	/// Kept in file-list order; GetLevelTutorial returns the first entry whose target matches.
	/// </summary>
	List<LevelTutorial> levelTutorials;
	Dictionary<string, LevelTutorial> eventTutorials;
	Dictionary<string, MapTutorialData> mapTutorials;
	bool tutorialsLoaded = false;
		
	public TutorialPool()
	{
		LoadLevelTutorials();
		LoadEventTutorials();
		LoadMapTutorials();

		// Set only after all three loads return, so an exception in any of them means the
		// constructor never reaches this line.
		tutorialsLoaded = true;
	}
	
	private static TutorialPool instance = null;
	public static TutorialPool Instance
	{
		get
		{
			if (instance == null) 
			{
				instance = new TutorialPool();
			}
			return instance;
		}
	}
	
	// TUTORIAL-KEY
	void LoadLevelTutorials()
	{
		levelTutorials = new List<LevelTutorial>();
		
		JsonReaderSettings settings = new JsonReaderSettings();
		settings.TypeHintName = "__Type";
		settings.AllowNullValueTypes = true;
		
		string fileNameListName = LEVEL_TUTORIALS_PATH + "LevelTutorialList.json";
		string jsonText = FileManager.LoadAppFile(fileNameListName);
		// The list and each script are trimmed before parsing, so leading or trailing whitespace
		// in the files is tolerated.
		jsonText = jsonText.Trim();
		JsonReader jsonListReader = new JsonReader(jsonText);
		
		string[] tutorialFilenames = jsonListReader.Deserialize<string[]>();
		
		foreach(string tutorialRes in tutorialFilenames)
		{
			// A list entry "Foo" resolves to LEVEL_TUTORIALS_PATH followed by "Foo.json".
			string fileName = LEVEL_TUTORIALS_PATH + tutorialRes + ".json";
			string fileData = FileManager.LoadAppFile(fileName);
			fileData = fileData.Trim();

			JsonReader reader = new JsonReader(fileData, settings);
			LevelTutorial tutorial = reader.Deserialize<LevelTutorial>();

			levelTutorials.Add(tutorial);
			// Cleanup
			reader = null;
		}		
		// Cleanup
		jsonListReader = null;
		tutorialFilenames = null;
	}

	void LoadEventTutorials()
	{
		eventTutorials = new Dictionary<string, LevelTutorial>();

		JsonReaderSettings settings = new JsonReaderSettings();
		settings.TypeHintName = "__Type";
		settings.AllowNullValueTypes = true;
		
		string fileNameListName = EVENT_TUTORIALS_PATH + "EventTutorialList.json";
		string jsonText = FileManager.LoadAppFile(fileNameListName);
		jsonText = jsonText.Trim();
		JsonReader jsonListReader = new JsonReader(jsonText);
		
		string[] tutorialFilenames = jsonListReader.Deserialize<string[]>();
		
		foreach(string tutorialRes in tutorialFilenames)
		{
			string fileName = EVENT_TUTORIALS_PATH + tutorialRes + ".json";
			string fileData = FileManager.LoadAppFile(fileName);
			fileData = fileData.Trim();
			
			JsonReader reader = new JsonReader(fileData, settings);
			LevelTutorial tutorial = reader.Deserialize<LevelTutorial>();
			
			// Dictionary.Add throws on a duplicate key, so two event scripts with the same target
			// abort loading.
			eventTutorials.Add(tutorial.target, tutorial);
			// Cleanup
			reader = null;
		}		
		// Cleanup
		jsonListReader = null;
		tutorialFilenames = null;
	}
	
	void LoadMapTutorials()
	{
		mapTutorials = new Dictionary<string, MapTutorialData>();
		
		JsonReaderSettings settings = new JsonReaderSettings();
		settings.TypeHintName = "__Type";
		settings.AllowNullValueTypes = true;
		
		string fileNameListName = MAP_TUTORIALS_PATH + "MapTutorialList.json";
		string jsonText = FileManager.LoadAppFile(fileNameListName);
		jsonText = jsonText.Trim();
		JsonReader jsonListReader = new JsonReader(jsonText);
		
		string[] tutorialFilenames = jsonListReader.Deserialize<string[]>();
		List<string> tutorialTriggers = new List<string>();
		
		foreach(string tutorialRes in tutorialFilenames)
		{
			string fileName = MAP_TUTORIALS_PATH + tutorialRes + ".json";
			string fileData = FileManager.LoadAppFile(fileName);
			fileData = fileData.Trim();

			JsonReader reader = new JsonReader(fileData, settings);
			MapTutorialData tutorial = reader.Deserialize<MapTutorialData>();
			
			// Map ids must be unique for the same reason, since a repeated id throws from Add.
			mapTutorials.Add(tutorial.id, tutorial);
			tutorialTriggers.Add(tutorial.id);
			// Cleanup
			reader = null;
		}		
		// Cleanup
		jsonListReader = null;
		tutorialFilenames = null;
	}

	public LevelTutorial GetLevelTutorial(string target)
	{
		foreach(LevelTutorial tutorial in levelTutorials)
		{
			if(tutorial.target == target)
				return tutorial;
		}

		return null;
	}

	public LevelTutorial GetEventTutorial(string id)
	{
		// A missing key returns null rather than throwing, so callers must check the result.
		if(eventTutorials.ContainsKey(id))
			return eventTutorials[id];

		return null;
	}
	
	public MapTutorialData GetMapTutorial(string id)
	{
		if(mapTutorials.ContainsKey(id))
			return mapTutorials[id];
		return null;
	}

	/// <summary>
	/// A null delegate is ignored. Levels are visited in file-list order, while the
	/// dictionary-backed event and map walks promise no order.
	/// </summary>
	public void ForEachLevelTutorial(Action<LevelTutorial> loopDelegate)
	{
		if(loopDelegate == null)
			return;

		foreach(LevelTutorial tutorial in levelTutorials)
		{
			loopDelegate(tutorial);
		}
	}

	public void ForEachEventTutorial(Action<LevelTutorial> loopDelegate)
	{
		if(loopDelegate == null)
			return;
		
		foreach(KeyValuePair<string, LevelTutorial> tutorial in eventTutorials)
		{
			loopDelegate(tutorial.Value);
		}
	}

	public void ForEachMapTutorial(Action<MapTutorialData> loopDelegate)
	{
		if(loopDelegate == null)
			return;

		foreach(KeyValuePair<string, MapTutorialData> tutorial in mapTutorials)
		{
			loopDelegate(tutorial.Value);
		}
	}

	public bool AreTutorialsLoaded ()
	{
		// Checks the static instance rather than this object, so it reports true only once the
		// singleton has been built.
		return instance != null && tutorialsLoaded;
	}
}
