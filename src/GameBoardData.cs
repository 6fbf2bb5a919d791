/*
 * Writes level data to JSON files in the StreamingAssets/LevelData folder under the application
 * data path, using a writer callback supplied by the caller. It also reads such files back and
 * deserializes them into a type the caller picks.
 */
using System.Text;
using System.IO;
using JsonFx.Json;
using UnityEngine;

public class GameBoardData
{
	public delegate void WriteLevelData( JsonWriter writer, GameScene gameScene );

    public static string BASE_PATH = Application.dataPath + "/StreamingAssets/LevelData/";
    public static string FILE_EXT = ".json";

	public GameBoardData()
	{
	}

	public static void SaveToJsonFile( GameScene gameScene, string fileName, WriteLevelData writeLevelData )
    {
        JsonWriterSettings settings = new JsonWriterSettings();
		settings.PrettyPrint = true;

        UTF8Encoding encoderShowingBOM = new UTF8Encoding(false);
        // For fileName "level1" the path is BASE_PATH + "level1.json". Passing false as the second
        // argument overwrites any existing file, and UTF8Encoding(false) writes no byte order
        // mark.
        StreamWriter textWriter = new StreamWriter(BASE_PATH + fileName + FILE_EXT, false, encoderShowingBOM);

		JsonWriter jsonWriter = new JsonWriter( textWriter, settings );
		writeLevelData( jsonWriter, gameScene );
        
        // The callback only writes into the JsonWriter, so the text is fully on disk only after
        // this flush and close.
        jsonWriter.TextWriter.Flush();
        jsonWriter.TextWriter.Close();

        Debug.Log("file saved: " + fileName);
    }

	public static T LoadFromJsonFile<T>( string fileName )
	{
		string jsonString = FileManager.LoadAppFile( "LevelData/" + fileName + FILE_EXT );
		JsonReader jsonReader = new JsonReader( jsonString );
		T data = jsonReader.Deserialize<T>();

		Debug.Log("file loaded: " + fileName);

		return data;
	}
}
