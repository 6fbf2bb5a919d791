using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class IngameDataLoader
{
    const string FILE_EXT = ".json";

    /*
     * SINGLETON INIT
    */
    private IngameDataLoader()
    {
        m_boardDataList = new List<DCBoardData>();
        m_instanceDict = new Dictionary<string, int>();
        m_collectibleCountPerBoard = new Dictionary<string, int[]>();
    }

    private static IngameDataLoader SINGLE_INSTANCE = null;

    public static IngameDataLoader GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new IngameDataLoader();
        }
        return SINGLE_INSTANCE;
    }

    /*
     * PROPERTIES - GETTER/SETTER
    */
    List<DCBoardData> m_boardDataList;
    Dictionary<string, int> m_instanceDict;
    Dictionary<string, int[]> m_collectibleCountPerBoard;

    public List<DCBoardData> BoardDataList
    {
        get { return m_boardDataList; }
    }

    /// <summary>
    /// Loads board data from the raw DC level data into the internal 
    /// list structure.
    /// </summary>
    /// <param name="rawDCLevelData"></param>
    public void LoadBoardData(RawDCLevelData rawDCLevelData)
    {
        // Reset the boards
        m_boardDataList.Clear();
        List<string> tmp_itemList = rawDCLevelData.boards;
        int tmp_itemCount = tmp_itemList.Count;
        DCBoardData tmp_item;
        string tmp_str = string.Empty;

        for (int i = 0; i < tmp_itemCount; i++)
        {
            tmp_str = FileManager.LoadAppFile("LevelData/Boards/" + tmp_itemList[i] + FILE_EXT);
            tmp_str = tmp_str.Trim();

            var settings = new JsonFx.Json.JsonReaderSettings();
            settings.TypeHintName = "__Type";
            settings.AllowNullValueTypes = true;

            var reader = new JsonFx.Json.JsonReader(tmp_str);
            tmp_item = reader.Deserialize<DCBoardData>();

            // Add to the list
            m_boardDataList.Add(tmp_item);
            Debug.Log(tmp_item.boardName + " added to boardDataList. boardDataList.count: " + m_boardDataList.Count);
        }
    }


    /*
     * TILE COUNTER
    */
    public void CountTileInstancesAcrossAllBoards()
    {
        m_instanceDict.Clear();
        m_collectibleCountPerBoard.Clear();

        int boardCount = 0;

        // Iterate each board data
        foreach (DCBoardData board in m_boardDataList)
        {
            if (board == null)
            {
                Debug.LogError("BoardData is null!");
            }

            Dictionary<string, int> tileDictPerBoard = new Dictionary<string, int>();
            ParseBoardTileLayer(board, tileDictPerBoard, boardCount, m_boardDataList.Count);
            UpdateMainDictionary(tileDictPerBoard);

            boardCount++;
        }
    }

    /// <summary>
    /// Parses each board and its tileLayer (List of List of string) and 
    /// fills out boardDict accordingly.
    /// </summary>
    /// <param name="boardData">DC board data to parse (reading from)</param>
    /// <param name="boardDict">Dictionary for each board</param>
    /// <param name="boardIndex">Current board index</param>
    /// <param name="maxBoardCount">Total number of boards</param>
    void ParseBoardTileLayer(DCBoardData boardData, Dictionary<string, int> boardDict, int boardIndex, int maxBoardCount)
    {
        if (boardData == null)
        {
            Debug.LogError("BoardData is null for boardIndex " + boardIndex + " with maxBoardCount " + maxBoardCount);
        }

        // Loop all tiles within list (2D)
        int boardHeight = boardData.boardHeight;
        int boardWidth = boardData.boardWidth;

        for (int i = 0; i < boardHeight; i++)
        {
            for (int j = 0; j < boardWidth; j++)
            {
                string tileName = boardData.tileLayer[i][j];
                string cageName = boardData.cageLayer[i][j];

                // For collectible countings
                if (m_collectibleCountPerBoard.ContainsKey(tileName))
                {
                    m_collectibleCountPerBoard[tileName][boardIndex]++;
                }
                else
                {
                    m_collectibleCountPerBoard.Add(tileName, new int[maxBoardCount]);
                    m_collectibleCountPerBoard[tileName][boardIndex] = 1;
                }

                // Update per board dictionary
                UpdateBoardDictionary(boardDict, tileName);
                UpdateBoardDictionary(boardDict, cageName);
            }
        }
    }

    /// <summary>
    /// Update dictionary for each board. Adds the count if the instance 
    /// doesn't already exist, otherwise just increment the instance per board
    /// count
    /// </summary>
    /// <param name="boardDict"></param>
    /// <param name="instanceName"></param>
    void UpdateBoardDictionary(Dictionary<string, int> boardDict, string instanceName)
    {
        if (boardDict.ContainsKey(instanceName))
        {
            int tmp_instanceCount = boardDict[instanceName];
            tmp_instanceCount++;

            boardDict[instanceName] = tmp_instanceCount;
        }
        else
        {
            boardDict.Add(instanceName, 1);
        }
    }

    /// <summary>
    /// Update main dictionary regarding instance counts. Adds or updates
    /// accordingly.
    /// </summary>
    /// <param name="boardDict"></param>
    void UpdateMainDictionary(Dictionary<string, int> boardDict)
    {
        foreach (KeyValuePair<string, int> entry in boardDict)
        {
            if (m_instanceDict.ContainsKey(entry.Key))
            {
                // Check if the instance count is greater. Update if bigger
                if (entry.Value > m_instanceDict[entry.Key])
                {
                    m_instanceDict[entry.Key] = entry.Value;
                }
            }
            else
            {
                // Add to the global instance dictionary
                m_instanceDict.Add(entry.Key, entry.Value);
            }
        }
    }

    /// <summary>
    /// Returns the instance count for the prefab
    /// </summary>
    /// <param name="prefabName"></param>
    public int GetInstanceCount(string prefabName)
    {
        if (m_instanceDict.ContainsKey(prefabName))
        {
            return m_instanceDict[prefabName];
        }

        return 0;
    }

    public void RemoveFromCollectible(string name)
    {
        if (m_collectibleCountPerBoard.ContainsKey(name))
        {
            m_collectibleCountPerBoard.Remove(name);
        }
    }

    public int GetCollectibleCountAtBoard(string name, int boardIndex)
    {
        if (!m_collectibleCountPerBoard.ContainsKey(name))
        {
            return 0;
        }

        if (boardIndex < 0 || boardIndex >= m_collectibleCountPerBoard[name].Length)
        {
            return 0;
        }

        return m_collectibleCountPerBoard[name][boardIndex];
    }

    public int GetRemainingCollectiblesFromBoard(string name, int boardIndex)
    {
        // Quick validation
        if (!m_collectibleCountPerBoard.ContainsKey(name))
        {
            return 0;
        }

        if (boardIndex < 0 || boardIndex >= m_collectibleCountPerBoard[name].Length)
        {
            return 0;
        }

        // Iterate the list to get the remaining count
        int tmp_count = 0;

        for (int i = boardIndex; i < m_collectibleCountPerBoard[name].Length; i++)
        {
            tmp_count += m_collectibleCountPerBoard[name][i];
        }

        return tmp_count;
    }

    public void DebugPrintAllTiles()
    {
        string temp = string.Empty;

        foreach (KeyValuePair<string, int> pair in m_instanceDict)
        {
            temp += pair.Key + ": " + pair.Value + "\n";
        }
    }

    /*
     * CLEARER
    */
    public void ClearLoadedData()
    {
        m_boardDataList.Clear();
        m_instanceDict.Clear();
    }
}
