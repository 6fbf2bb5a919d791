/*
 * Lazily created singleton that caches every gachapon's data. On the first GetInstance call it
 * reads GachaponData/GachaponList.json as an array of ids, then loads each <id>.json. Each record
 * is keyed by the gachaponId inside it. Lookups for unknown ids log an error and return null.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class DCGachaponDataManager
{
    static DCGachaponDataManager _INSTANCE;
    Dictionary<string, DCGachaponData> gachDataListing;

    private DCGachaponDataManager()
    {
        LoadGachaponDataFromStreamingAssets();
    }
    static string STREAMING_ASSETS_PATH = "GachaponData";
    static string FILE_EXT = ".json";


    public static DCGachaponDataManager GetInstance()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = new DCGachaponDataManager();
        }
        return _INSTANCE;
    }

    public DCGachaponData GetGachaponData(string pGachaponId)
    {
        try
        {
            // A missing id throws inside the dictionary lookup, and the catch logs it so callers
            // receive null.
            return gachDataListing[pGachaponId];
        }
        catch (System.Exception)
        {
            Debug.LogError(pGachaponId + " could not be found!");
        }

        return null;

    }

    public int GachaponCount
    {
        get
        {
            return gachDataListing.Keys.Count;
        }
    }

    public string[] GetGachaponIds()
    {
        string[] returnValues = new string[this.GachaponCount];
        // Copies the keys in dictionary enumeration order, which is not a defined order.
        this.gachDataListing.Keys.CopyTo(returnValues, 0);
        return returnValues;
    }

    void LoadGachaponDataFromStreamingAssets()
    {
        gachDataListing = new Dictionary<string, DCGachaponData>();
        JsonReaderSettings settings = new JsonReaderSettings();
        //Set the Reader to Ignore the Type that would normally be inside the JSON with the TypeHintName:
        settings.TypeHintName = "__Type";
        settings.AllowNullValueTypes = true;

        string gachaponListArrayJson = FileManager.LoadAppFile(STREAMING_ASSETS_PATH +  "/GachaponList" + FILE_EXT);
        gachaponListArrayJson = gachaponListArrayJson.Trim();

        JsonReader jrArray = new JsonReader(gachaponListArrayJson, settings);
        string[] gachaponListArray = jrArray.Deserialize<string[]>();

        foreach(string s in gachaponListArray)
        {
            string gachaponJson = FileManager.LoadAppFile(STREAMING_ASSETS_PATH +  "/" + s + FILE_EXT);
            gachaponJson = gachaponJson.Trim();

            JsonReader jr = new JsonReader(gachaponJson, settings);
            DCGachaponData dcGachaponData = jr.Deserialize<DCGachaponData>();
            // A duplicate id makes Add throw, so the constructor fails and GetInstance tries again
            // on the next call.
            gachDataListing.Add(dcGachaponData.gachaponId, dcGachaponData);
        }
    }

    public void ResetAutoDialogs()
    {
        foreach (KeyValuePair<string, DCGachaponData> entry in this.gachDataListing)
        {
            // Clears the player's focus state for every known gachapon id.
            PlayerProfile.GetInstance().ResetFocus(entry.Key);
        }
    }
}
