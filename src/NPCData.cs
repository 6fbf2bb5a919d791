/*
 * Loads NPC dialogue records from JSON app files into one shared dictionary keyed by NPC id and
 * looks them up by id. LoadNPCs must run before GetNPCData or ResetAutoDialogs, because the
 * dictionary stays null until then.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;
using System;


public class NPCDataListing : List<NPCData> {}

[JsonName("NPCData")]
[Serializable]
public class NPCData
{
    public string id;
    public string dialog;
}

public class NPCDataManager
{
    /// <summary>
    /// Folder under the app files; example: the name "Guard" in NpcList.json is read from
    /// "NPC/Guard.json".
    /// </summary>
    static string STREAMING_ASSETS_PATH = "NPC";
    static string FILE_EXT = ".json";
    private static NPCDataManager _instance;

    public static NPCDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NPCDataManager ();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Every construction replaces the shared instance, not just the first one.
    /// </summary>
    public NPCDataManager()
	{
        _instance = this;
	}

    Dictionary<string, NPCData> npcDictionary;
    public void LoadNPCs()
    {
        npcDictionary = new Dictionary<string, NPCData>();

        {
            string tmpData = FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/NpcList" + FILE_EXT);
            tmpData = tmpData.Trim();
            JsonReader jsonReader = new JsonReader(tmpData);
            // The list file is a JSON array of file names without extension, and each name yields
            // one NPC file.
            string[] NpcNames = jsonReader.Deserialize<string[]>();
            foreach (string s in NpcNames)
            {
                {
                    string tmpData2 = FileManager.LoadAppFile(STREAMING_ASSETS_PATH + "/" + s + FILE_EXT);
                    tmpData2 = tmpData2.Trim();
                    JsonReader jsonReader2 = new JsonReader(tmpData2);
                    NPCData dat2 = jsonReader2.Deserialize<NPCData>();
                    // Keyed by the id inside the file, not the file name; a repeated id makes
                    // Dictionary.Add throw and stops the load.
                    npcDictionary.Add(dat2.id, dat2);
                }
            }
        }
    }

    public NPCData GetNPCData(string id)
    {
        // Unknown ids return null instead of throwing.
        if (!npcDictionary.ContainsKey(id))
        {
            return null;
        }
        else
        {
            return npcDictionary[id];
        }
    }

    public void ResetAutoDialogs()
    {
        // Clears the profile's focus entry for every loaded NPC id.
        foreach(KeyValuePair<string, NPCData> keyPair in npcDictionary)
        {
            PlayerProfile.GetInstance().ResetFocus(keyPair.Key);
        }
    }

    
}
