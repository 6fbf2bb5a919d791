/*
 * Serializable level layout: a board name, size, turns per movement, a tutorial id and parallel
 * per-cell layers of tile, cube, cage, wall, bomb type, sub-property and whirlpool data. The
 * constructor allocates every layer at 10 by 10, InitializeDaBurd fills a fresh board with
 * defaults, and the Check methods replace missing entries in place.
 */
using System.Collections.Generic;
using System;
using JsonFx.Json;

/// <summary>
/// A named list type for holding several boards.
/// </summary>
public class DCBoardDataListing : List<DCBoardData>
{
}

[Serializable]
[JsonNameAttribute("DCBoardData")]
public class DCBoardData
{
	public string boardName;
	public int boardWidth;
	public int boardHeight;
    public int turnsPerMovement = 1;

    public string tutorialId = string.Empty;

    // Various Layers 
	public string[][] tileLayer;
	public string[][] cubeLayer;
	public string[][] cageLayer;
	public string[][] wallLayer;
    public string[][] bombTypes;  
    public string[][] tileSubProperty;

    public bool[][] whirlPools;
    
	#region Board Data Set Up
	public DCBoardData()
	{
		boardName = "New Board";
		boardWidth = 10;
		boardHeight = 10;

		// Layers are jagged arrays indexed [row][column], with boardHeight rows of boardWidth
		// cells; entries start as null strings and false.
		tileLayer = new string[boardHeight][];
		cubeLayer = new string[boardHeight][];
		cageLayer = new string[boardHeight][];
		wallLayer = new string[boardHeight][];
        bombTypes = new string[boardHeight][];
        whirlPools = new bool[boardHeight][];
        tileSubProperty = new string[boardHeight][];

		for (int i = 0; i < boardHeight; i++)
		{
			tileLayer[i] = new string[boardWidth];
			cubeLayer[i] = new string[boardWidth];
			cageLayer[i] = new string[boardWidth];
			wallLayer[i] = new string[boardWidth];
            bombTypes[i] = new string[boardWidth];
            whirlPools[i] = new bool[boardWidth];
            tileSubProperty[i] = new string[boardWidth];
        }
	}

	public void InitializeDaBurd(string defaultTile, string defaultCube)
	{
		// Every loop here and in the Check methods walks boardHeight by boardWidth, so the layer
		// arrays must be at least that size or indexing throws.
		for (int i = 0; i < boardHeight; i++)
		{
			for (int j = 0; j < boardWidth; j++)
			{
				tileLayer[i][j] = defaultTile;
				cubeLayer[i][j] = defaultCube;
				// "r" is the default cage value that CheckDefaultCages also writes into empty
				// cells.
				cageLayer[i][j] = "r";
                bombTypes[i][j] = CubeStatus.Normal.ToString();
                whirlPools[i][j] = false;
                tileSubProperty[i][j] = string.Empty;
            }
		}

		// Written after the fill so these two corners keep their special tiles; a 10 by 10 board
		// gets "End Tile" at [9][9].
		tileLayer[0][0] = "Start Tile";
		tileLayer[boardHeight-1][boardWidth-1] = "End Tile";
	}

	public void CheckDefaultCages()
	{
		for (int i = 0; i < boardHeight; i++)
		{
			for (int j = 0; j < boardWidth; j++)
			{
				if (string.IsNullOrEmpty(this.cageLayer[i][j]))
				{
					this.cageLayer[i][j] = "r";
				}
			}
		}
	}

    public void CheckBombDefaults()
    {
        for (int i = 0; i < boardHeight; i++)
        {
            for (int j = 0; j < boardWidth; j++)
            {
                // Null or empty bomb entries become the name of CubeStatus.Normal, the same value
                // InitializeDaBurd writes.
                if (string.IsNullOrEmpty(this.bombTypes[i][j]))
                {
                    bombTypes[i][j] = CubeStatus.Normal.ToString();
                }
            }
        }
    }

    public void CheckForWhirlpools()
    {
        for(int i = 0; i < boardHeight; i++)
        {
            for(int j = 0; j < boardWidth; j++)
            {
            }
        }
    }

    public void CheckForTileSubProperties()
    {
        for (int i = 0; i < boardHeight; i++)
        {
            for (int j = 0; j < boardWidth; j++)
            {
                // Both null and empty entries pass this test and end as an empty string, so after
                // this call no entry is null.
                if (string.IsNullOrEmpty(this.tileSubProperty[i][j]))
                {
                    this.tileSubProperty[i][j] = string.Empty;
                }
            }
        }
    }
    #endregion
}
