using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the map structures and the chapter gate prices read from the streaming assets, and answers
/// lookups by structure id and by gate id.
/// </summary>
public class DCStructureDataManager
{
    static DCStructureDataManager _INSTANCE;
    Dictionary<string, DCStructureData> structureDataListing;
    Dictionary<int, DCChapterGatePriceData> gatePriceListing;

    static string STRUCTURE_DATA_PATH = "StructureData/StructureList";
    static string GATE_PRICE_DATA_PATH = "StructureData/ChapterGatePriceList";

    private DCStructureDataManager()
    {
        LoadStructureDataFromStreamingAssets();
        LoadGatePriceDataFromStreamingAssets();
    }

    public static DCStructureDataManager GetInstance()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = new DCStructureDataManager();
        }
        return _INSTANCE;
    }

    public DCStructureData GetStructureData(string pStructureId)
    {
        DCStructureData data;
        if (pStructureId != null && structureDataListing.TryGetValue(pStructureId, out data))
        {
            return data;
        }

        Debug.LogError(pStructureId + " could not be found!");
        return null;
    }

    /// <summary>
    /// Cost of the given resource to unlock a chapter gate, 0 for a gate without a price.
    /// </summary>
    public int GetResourceCostForGate(int gateId, ResourceType resourceType)
    {
        DCChapterGatePriceData price;
        if (!gatePriceListing.TryGetValue(gateId, out price))
        {
            Debug.LogError("No price for gate " + gateId);
            return 0;
        }

        switch (resourceType)
        {
            case ResourceType.CoralReef:
                return price.coralReefCost;
            case ResourceType.Shell:
                return price.shellCost;
            case ResourceType.Pearl:
                return price.pearlCost;
        }
        return 0;
    }

    /// <summary>
    /// Gold needed to unlock a chapter gate, 0 for a gate without a price.
    /// </summary>
    public int GetGoldCostForGate(int gateId)
    {
        DCChapterGatePriceData price;
        if (!gatePriceListing.TryGetValue(gateId, out price))
        {
            Debug.LogError("No price for gate " + gateId);
            return 0;
        }
        return price.goldCost;
    }

    /// <summary>
    /// Calls action for every structure in file order until it returns true (found something, so stop).
    /// </summary>
    public void ForEach(Func<string, DCStructureData, bool> action)
    {
        foreach (KeyValuePair<string, DCStructureData> entry in structureDataListing)
        {
            if (action(entry.Key, entry.Value))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Puts every structure back to not built: its saved build state and its map focus flag are cleared.
    /// </summary>
    public void ResetStructureData()
    {
        var saveData = PlayerProfile.GetInstance().GetPlayerSavedData().Data;
        if (saveData.structureSaveData != null)
        {
            var list = new List<DCStructureSaveData>(saveData.structureSaveData);
            list.RemoveAll(s => structureDataListing.ContainsKey(s.structureId ?? string.Empty));
            saveData.structureSaveData = list.ToArray();
        }

        foreach (string structureId in structureDataListing.Keys)
        {
            PlayerProfile.GetInstance().ResetFocus(structureId);
        }
    }

    void LoadStructureDataFromStreamingAssets()
    {
        structureDataListing = new Dictionary<string, DCStructureData>();

        DCStructureData[] structureList = FileManager.LoadJson<DCStructureData[]>(STRUCTURE_DATA_PATH);
        if (structureList == null)
        {
            Debug.LogError(STRUCTURE_DATA_PATH + ".json not found.");
            return;
        }

        foreach (DCStructureData data in structureList)
        {
            structureDataListing[data.structureId] = data;
        }
    }

    void LoadGatePriceDataFromStreamingAssets()
    {
        gatePriceListing = new Dictionary<int, DCChapterGatePriceData>();

        DCChapterGatePriceDataList priceList = FileManager.LoadJson<DCChapterGatePriceDataList>(GATE_PRICE_DATA_PATH);
        if (priceList == null)
        {
            Debug.LogError(GATE_PRICE_DATA_PATH + ".json not found.");
            return;
        }

        foreach (DCChapterGatePriceData price in priceList)
        {
            gatePriceListing[price.gateId] = price;
        }
    }
}
