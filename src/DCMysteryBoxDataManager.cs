using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the map mystery boxes read from the streaming assets and answers lookups by box id.
/// </summary>
public class DCMysteryBoxDataManager
{
    static DCMysteryBoxDataManager _INSTANCE;
    Dictionary<string, DCMysteryBoxData> mysteryBoxDataListing;

    static string MYSTERY_BOX_DATA_PATH = "MysteryBoxData/MysteryBoxList";

    private DCMysteryBoxDataManager()
    {
        LoadMysteryBoxDataFromStreamingAssets();
    }

    public static DCMysteryBoxDataManager GetInstance()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = new DCMysteryBoxDataManager();
        }
        return _INSTANCE;
    }

    public DCMysteryBoxData GetMysteryBoxData(string pBoxId)
    {
        DCMysteryBoxData data;
        if (pBoxId != null && mysteryBoxDataListing.TryGetValue(pBoxId, out data))
        {
            return data;
        }

        Debug.LogError(pBoxId + " could not be found!");
        return null;
    }

    /// <summary>
    /// Closes every mystery box again: not redeemed, and the map focuses on it once more.
    /// </summary>
    public void ResetMysteryBoxData()
    {
        foreach (string boxId in mysteryBoxDataListing.Keys)
        {
            PlayerProfile.GetInstance().SetMysteryBoxRedeem(boxId, false);
            PlayerProfile.GetInstance().ResetFocus(boxId);
        }
    }

    void LoadMysteryBoxDataFromStreamingAssets()
    {
        mysteryBoxDataListing = new Dictionary<string, DCMysteryBoxData>();

        DCMysteryBoxList boxList = FileManager.LoadJson<DCMysteryBoxList>(MYSTERY_BOX_DATA_PATH);
        if (boxList == null)
        {
            Debug.LogError(MYSTERY_BOX_DATA_PATH + ".json not found.");
            return;
        }

        foreach (DCMysteryBoxData data in boxList)
        {
            mysteryBoxDataListing[data.boxId] = data;
        }
    }
}
