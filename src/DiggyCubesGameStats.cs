using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Class that holds game stats of bubble cubes game
/// </summary>
public class DiggyCubesGameStats : GameStats
{
    private List<string> tileIDType;
    private int[] objectivesCollected;
    private bool noValidMoves;

    public DiggyCubesGameStats()
    {
        tileIDType = new List<string>(Enum.GetNames(typeof(ObjectiveId)));
        for (int i = 0; i < tileIDType.Count; ++i)
        {
            tileIDType[i] = tileIDType[i];
        }

        objectivesCollected = new int[tileIDType.Count];
        ResetDCStat();
    }

    /// <summary>
    /// True if there's no valid moves in shuffle state (only BC).
    /// </summary>
    public bool NoValidMoves
    {
        get
        {
            return this.noValidMoves;
        }
    }

    /// <summary>
    /// Used to flag true for NoValidMoves (only BC).
    /// </summary>
    public void ReachedMaxShuffle()
    {
        this.noValidMoves = true;
    }

    /// <summary>
    /// Reset all game statistics to zero
    /// </summary>
    public void ResetDCStat()
    {
        for (int i = 0; i < this.objectivesCollected.Length; ++i)
        {
            this.objectivesCollected[i] = 0;
        }

        this.noValidMoves = false;
        this.Reset();
    }

    ///<summary>
    ///Tracks Objectives count to gamestat by Name.
    ///</summary>
    public void TrackTileObjectives(string objectiveName, int count)
    {
        int index = tileIDType.IndexOf(objectiveName);
        if (index == -1)
        {
            return;
        }

        TrackTileObjectives(index, count);
    }

    ///<summary>
    ///Tracks contained Objectives count
    ///</summary>
    public void TrackTileObjectives(int index, int count)
    {
        if (index < 0 || index >= objectivesCollected.Length)
        {
            return;
        }

        this.objectivesCollected[index] += count;
    }

    /// <summary>
    /// Get the total collected objectives from level only.
    /// </summary>
    /// <returns>Returns total collected objectives from level only.</returns>
    public int GetTotalNumberOfCollectedObjectives()
    {
        int amount = 0;

        for (int i = 0; i < objectivesCollected.Length; ++i)
        {
            amount += objectivesCollected[i];
        }

        return amount;
    }

    /// <summary>
    /// Get Total Collected Cubes used to determine if all special cubes needed are collected. (starConditions)
    /// </summary>
    /// <returns>Returns int total collected cubes.</returns>
    public int GetTotalNumberOfCollectedCubes()
    {
        int _totalCount = 0;

        for (int i = 0; i < DiggyCubesGameScene.Instance.cubePrefabs.Length; ++i)
        {
            int _type = DiggyCubesGameScene.Instance.cubePrefabs[i].GetComponent<DCCube>().Type;
            int _amountNeeded = DiggyCubesGameScene.Instance.DCLevelDataProperty.collectCubesObjectives[i];

            if (_amountNeeded > 0)
            {
                int _count = GetStat(DiggyCubesGameScene.Instance.getStatIndex(_type));
                _totalCount += _count;
            }
        }

        return _totalCount;
    }

    /// <summary>
    /// Gets an objective's stat.
    /// </summary>
    /// <param name="tileName"> Name of the tile.</param>
    /// <returns>The objective stat.</returns>
    public int GetObjectiveStat(string tileName)
    {
        int index = this.tileIDType.IndexOf(tileName);
        if (index == -1)
        {
            Debug.LogError("The objective " + tileName + " could not be found.");
            return -1;
        }

        return this.GetObjectiveStat(index);
    }

    /// <summary>
    /// Gets an objective's stat.
    /// </summary>
    /// <param name="index"> index of the tile.</param>
    /// <returns>The objective stat.</returns>
    public int GetObjectiveStat(int index)
    {
        if (index < 0 || index >= this.objectivesCollected.Length)
        {
            return 0;
        }

        return this.objectivesCollected[index];
    }
}
