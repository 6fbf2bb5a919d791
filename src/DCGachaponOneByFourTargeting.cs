/*
 * Picks a vertical run of four tiles, rows Y-1 to Y+2 in the anchor's column, for a gachapon to
 * target. The run is anchored on a random interior tile or on the tile under a world point. Both
 * paths end in IdentifyTargetsFromSelectedTile, which rebuilds gachapon.targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponOneByFourTargeting : DCGachaponTargettingSystem
{
    public DCGachaponOneByFourTargeting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon){}
    /// <summary>
    /// For FIND n RANDOM TARGETS
    /// </summary>
    protected override void FindRandomTargets()
    {
		// Tries interior cells in random order and stops at the first one that passes the category
		// check.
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
	
	public override void FindTargetsFromBoardWorldPosition(Vector3 boardWorldPos)
	{
        int xIndexWorldPos = Mathf.RoundToInt(boardWorldPos.x);
        int yIndexWorldPos = -Mathf.RoundToInt(boardWorldPos.y - DiggyCubesGameScene.Instance.BoardYOffset);
        // Only the row is corrected here, and the column is the rounded x as is. aH is the
        // fraction of y after a small shift; when it is below 0.5, the row index steps back one.
        float aH = Mathf.Abs((boardWorldPos.y + 0.05f) % 1);
		// Fractions below 0.03 are promoted to the upper half so they keep the rounded row.
		if(aH < 0.03f)
		{
			aH = 0.51f;
		}
		
		if(aH >= 0.5f)
		{									
			yIndexWorldPos = Mathf.Clamp(yIndexWorldPos, 0, dcGameScene.BoardHeight-1);
		}
		else if(aH < 0.5f)
		{
			yIndexWorldPos = Mathf.Clamp(yIndexWorldPos-1, 0, dcGameScene.BoardHeight-1);
		}
        GameTile<Transform> selectedTile = DiggyCubesGameScene.Instance.DCGameBoardProperty[xIndexWorldPos, yIndexWorldPos];
        gachapon.TargetSystem.FindTargetsFromSelectedTile(selectedTile);
	}
	
    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        // Earlier targets are discarded on every call.
        gachapon.targets = new List<GameTile<Transform>>();
		
		List<Vector2> selectedTiles = new List<Vector2>();
				
		selectedTiles.Add(new Vector2(selectedTile.X, selectedTile.Y-1));
		selectedTiles.Add(new Vector2(selectedTile.X, selectedTile.Y));
		selectedTiles.Add(new Vector2(selectedTile.X, selectedTile.Y+1));
		selectedTiles.Add(new Vector2(selectedTile.X, selectedTile.Y+2));
				
		for(int i = 0; i < selectedTiles.Count; i++)
		{
			// The run extends two rows past the anchor, so an anchor in row H-2 loses row H to
			// this check.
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

        // Anchor cells are interior only, from 1 to size minus 2.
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
