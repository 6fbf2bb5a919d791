/*
 * Abstract base for the ways a gachapon picks board tiles. The constructor keeps the gachapon and
 * the scene and builds lists of column, row and cell indexes. Random selection goes through
 * IdentifyRandomTargets, and player selection goes through FindTargetsFromBoardWorldPosition or
 * FindTargetsFromSelectedTile. Subclasses implement both searches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class DCGachaponTargettingSystem
{
    protected DCGachapon gachapon;
    protected DiggyCubesGameScene dcGameScene;

    //for Arbitrary. This list dictates the randomized order when targeting a random tile. Will be assebed during start
    protected List<int> xValues;
    protected List<int> yValues;
    protected List<Vector2> xyValues;
    protected int numberOfTargets;

    public DCGachaponTargettingSystem(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)
    {
        this.gachapon = pGachapon;
        this.dcGameScene = pDcGameScene;
        InitializeRandomIndexers();
    }

    public void IdentifyRandomTargets(bool forceRandom)
    {
        // Reads the level's target count and replaces gachapon.targets with an empty list before
        // the subclass searches.
        numberOfTargets = gachapon.GetCurrentNumberOfTargets();
        this.gachapon.targets = new List<GameTile<Transform>>();
        InitializeRandomIndexers(); // the board may have changed size since construction
        FindRandomTargets();
    }

    protected abstract void FindRandomTargets();

    public virtual void FindTargetsFromBoardWorldPosition(Vector3 boardWorldPos)
    {
        int x = Mathf.RoundToInt(boardWorldPos.x);
        // Rows grow downward in world space: with a BoardYOffset of 2, world y -1.2 gives
        // round(-3.2) = -3, which is negated to row 3.
        int y = -Mathf.RoundToInt(boardWorldPos.y - DiggyCubesGameScene.Instance.BoardYOffset);

        GameTile<Transform> gameTileSelected = DiggyCubesGameScene.Instance.DCGameBoardProperty[x, y];
        gachapon.TargetSystem.FindTargetsFromSelectedTile(gameTileSelected);
    }

    public void FindTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        IdentifyTargetsFromSelectedTile(selectedTile);
    }

    protected abstract void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile);

    /// <summary>
    /// xyValues lists every cell column by column: a 2x2 board gives (0,0), (0,1), (1,0), (1,1).
    /// </summary>
    protected virtual void InitializeRandomIndexers()
    {
        this.xValues = new List<int>();
        this.yValues = new List<int>();
        this.xyValues = new List<Vector2>();

        for(int x = 0; x < this.dcGameScene.BoardWidth; x++)
        {
            this.xValues.Add(x);
        }

        for(int y = 0; y < this.dcGameScene.BoardHeight; y++)
        {
            this.yValues.Add(y);
        }

        for(int x = 0; x < this.dcGameScene.BoardWidth; x++)
        {
            for(int y = 0; y < this.dcGameScene.BoardHeight; y++)
            {
                this.xyValues.Add(new Vector2(x,y));
            }
        }
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: each slot, starting from the end, swaps with a random index
    /// at or below it.
    /// </summary>
    public static void Shuffle<T>(IList<T> list)  
    {  
        System.Random rng = new System.Random();

        int n = list.Count;  
        while (n > 1) {  
            n--;  
            int k = rng.Next(n + 1);  
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }
    }
}
