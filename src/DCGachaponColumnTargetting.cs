/*
 * Targets one board column. The random path picks a column from 0 to BoardWidth - 1 and passes
 * that column's row-0 tile to the selected-tile path. The selected-tile path walks outward from
 * the chosen row and keeps passing tiles until it reaches the gachapon's current target limit or
 * the board height.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class DCGachaponColumnTargetting : DCGachaponTargettingSystem
{
    public DCGachaponColumnTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)  
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
    {
    }

    protected override void FindRandomTargets()
    {
        // random X
        int randomX = Random.Range(0, dcGameScene.BoardWidth);

        // and select from the topmost ( or BOTTOMMOST, DOESN'T even matter! )
        GameTile<Transform> tile = dcGameScene.DCGameBoardProperty[randomX, 0];

        // pick this one please, this one is special, it doesn't even random another stuff
        IdentifyTargetsFromSelectedTile(tile);
    }

    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        gachapon.targets = new List<GameTile<Transform>>();

        // x is same
        int x = (int) selectedTile.X;

        // y is incrementally put
        List<int> validYList = new List<int>();
        // Rows are queued outward from the selected row, Y, Y-1, Y+1, Y-2, Y+2 and so on, each
        // clamped to the board, giving 2*BoardHeight-1 entries; with BoardHeight 4 and Y 0 the
        // list is 0,0,1,0,2,0,3.
        validYList.Add((int)selectedTile.Y);
        for (int i = 1; i < dcGameScene.BoardHeight; i++)
        {
            validYList.Add(Mathf.Clamp((int)selectedTile.Y - i, 0, dcGameScene.BoardHeight - 1));
            validYList.Add(Mathf.Clamp((int)selectedTile.Y + i, 0, dcGameScene.BoardHeight - 1));
        }

        int c = 0;
        for (c = 0; c < validYList.Count && gachapon.targets.Count < gachapon.GetCurrentTargetLimit(); c++)
        {
            GameTile<Transform> tile = dcGameScene.DCGameBoardProperty[x, validYList[c]];

            //  duplicate
            if(gachapon.targets.Contains(tile))
            {
                // Clamping repeats edge rows, so a tile already added is skipped here instead of
                // being counted twice.
                continue;
            }

            // category check
            bool cleared = gachapon.CategoryCheckThisTilePlease(tile);

            if (cleared)
            {
                gachapon.targets.Add(tile);

                if (gachapon.targets.Count >= dcGameScene.BoardHeight)
                    break;
            }
        }
    }
}
