/*
 * Picks gachapon targets one tile at a time instead of as a shape. The random search collects
 * tiles that pass the category check until numberOfTargets is reached. A player-picked tile
 * becomes the only target, or, if it fails the check, the pick is handed back to the scene.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class DCGachaponArbitraryTargetting : DCGachaponTargettingSystem
{
    public DCGachaponArbitraryTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)  
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
    {
    }

    protected override void FindRandomTargets()
    {
        // Shuffling first means the board is scanned in a new order on each call, so the first
        // passing tiles found are random picks.
        Shuffle(xyValues);

        for (int i = 0; i < xyValues.Count; i++)
        {
            GameTile<Transform> tile = dcGameScene.DCGameBoardProperty[(int) xyValues[i].x, (int) xyValues[i].y];

            bool tileChecked = true;

            tileChecked = gachapon.CategoryCheckThisTilePlease(tile);

            if (tileChecked)
            {
                gachapon.targets.Add(tile);

                if (gachapon.targets.Count >= numberOfTargets)
                    break;
            }
        }
    }

    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        gachapon.targets = new List<GameTile<Transform>>();

        bool selectedTileCheck = gachapon.CategoryCheckThisTilePlease(selectedTile);
        if (selectedTileCheck)
        {
            gachapon.targets.Add(selectedTile);
        }
        else
        {
            // A failed check leaves targets as a fresh empty list and releases the picked tile
            // through the scene.
            dcGameScene.ResetPickedTile();
        }
    }
}
