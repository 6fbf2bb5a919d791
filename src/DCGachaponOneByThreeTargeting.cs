/*
 * Picks a vertical run of three tiles, rows Y-1 to Y+1 in the anchor's column, for a gachapon to
 * target. The run is anchored on the first shuffled interior cell that passes the gachapon's
 * category check. FindTargetsFromBoardWorldPosition is not overridden in this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponOneByThreeTargeting : DCGachaponTargettingSystem
{
    public DCGachaponOneByThreeTargeting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon){}
    /// <summary>
    /// For FIND n RANDOM TARGETS
    /// </summary>
    protected override void FindRandomTargets()
    {
		Shuffle(xyValues);
		
		for(int i = 0; i < xyValues.Count; i++)
		{	
			GameTile<Transform> aTile = dcGameScene.DCGameBoardProperty[(int)xyValues[i].x, (int)xyValues[i].y];
			if(gachapon.CategoryCheckThisTilePlease(aTile))
			{
				IdentifyTargetsFromSelectedTile(aTile);	
				break;
			}
		}
    }
	
    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        // Replaces any earlier targets on each call.
        gachapon.targets = new List<GameTile<Transform>>();
		
		List<Vector2> selectedTiles = new List<Vector2>();
				
		selectedTiles.Add(new Vector2(selectedTile.X, selectedTile.Y-1));
		selectedTiles.Add(new Vector2(selectedTile.X, selectedTile.Y));
		selectedTiles.Add(new Vector2(selectedTile.X, selectedTile.Y+1));
				
		for(int i = 0; i < selectedTiles.Count; i++)
		{
			// Random anchors are limited to rows 1 to H-2, so a run from FindRandomTargets stays
			// inside the board; the check still applies to any other anchor passed in.
			if(selectedTiles[i].y < 0 || selectedTiles[i].y >= dcGameScene.BoardHeight || selectedTiles[i].x < 0 || selectedTiles[i].x >= dcGameScene.BoardWidth)
			{
				continue;
			}
			GameTile<Transform> aTile = dcGameScene.DCGameBoardProperty[(int)selectedTiles[i].x, (int)selectedTiles[i].y];
			if(gachapon.CategoryCheckThisTilePlease(aTile))
			{
				gachapon.targets.Add(aTile);	
			}				
		}		
    }
    protected override void InitializeRandomIndexers()
    {
        xValues = new List<int>();
        yValues = new List<int>();
        xyValues = new List<Vector2>();

        // Anchors are interior only; height 5 gives rows 1 to 3.
        for (int i = 1; i < dcGameScene.BoardWidth -1; i++)
        {
            xValues.Add(i);
        }
        for (int i = 1; i < dcGameScene.BoardHeight - 1; i++)
        {
            yValues.Add(i);
        }
        for (int i = 1; i < dcGameScene.BoardWidth - 1; i++)
        {
            for (int j = 1; j < dcGameScene.BoardHeight - 1; j++)
            {
                xyValues.Add(new Vector2(i, j));
            }
        }
    }
}
