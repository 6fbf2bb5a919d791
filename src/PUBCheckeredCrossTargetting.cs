/*
 * Targets an X of five tiles: the anchor and its four diagonal neighbours, keeping only those on
 * the board that pass the gachapon's category check. The random anchor is the first tile in a
 * shuffled list of interior cells to pass that same check. InitializeRandomIndexers builds that
 * list and must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PUBCheckeredCrossTargetting : DCPubTargetingSystem
{
	public PUBCheckeredCrossTargetting(DCGachapon pGachapon) : base(pGachapon)
	{
	}
	
	override protected void FindRandomTargets()
	{
		// If no interior tile passes, the method returns without touching gachapon.targets.
		Shuffle(xyValues);
		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		int BOARD_WIDTH = mGameScene.BoardWidth;
		int BOARD_HEIGHT = mGameScene.BoardHeight;
		for (int i = 0; i < xyValues.Count; i++)
		{
			GameTile<Transform> tile = mGameScene.DCGameBoardProperty[(int) xyValues[i].x, (int) xyValues[i].y];
			
			bool result = gachapon.CategoryCheckThisTilePlease(tile);
			if (result)
			{
				IdentifyTargetsFromSelectedTile(tile);
				break;
			}
		}
	}    
	
	override protected void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
	{
		gachapon.targets = new List<GameTile<Transform>>();
		
		List<Vector2> xyValuesTemp = new List<Vector2>();

		// Anchor (3, 4) gives (3, 4), (2, 3), (4, 3), (2, 5) and (4, 5).
		xyValuesTemp.Add( new Vector2(selectedTile.X, selectedTile.Y) );

		xyValuesTemp.Add( new Vector2(selectedTile.X - 1, selectedTile.Y - 1) );
		xyValuesTemp.Add( new Vector2(selectedTile.X + 1, selectedTile.Y - 1) );
		xyValuesTemp.Add( new Vector2(selectedTile.X - 1, selectedTile.Y + 1) );
		xyValuesTemp.Add( new Vector2(selectedTile.X + 1, selectedTile.Y + 1) );
	
		
		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		int BOARD_WIDTH = mGameScene.BoardWidth;
		int BOARD_HEIGHT = mGameScene.BoardHeight;		
		
		// Off-board cells are skipped, so a corner anchor such as (0, 0) keeps at most two tiles:
		// itself and (1, 1).
		for (int i = 0; i < xyValuesTemp.Count; i++)
		{
			if (xyValuesTemp[i].y < 0 || xyValuesTemp[i].y >= BOARD_HEIGHT)
				continue;
			if (xyValuesTemp[i].x < 0 || xyValuesTemp[i].x >= BOARD_WIDTH)
				continue;
			GameTile<Transform> tile = mGameScene.DCGameBoardProperty[(int) xyValuesTemp[i].x, (int) xyValuesTemp[i].y];
			
			bool result = gachapon.CategoryCheckThisTilePlease(tile);
			if (result)
			{
				gachapon.targets.Add( tile );
			}
		}
	}
	
	override protected void InitializeRandomIndexers()
	{
		xValues = new List<int>();
		yValues = new List<int>();
		xyValues = new List<Vector2>();
		
		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		int BOARD_WIDTH = mGameScene.BoardWidth;
		int BOARD_HEIGHT = mGameScene.BoardHeight;		
	
		// Excludes the outer ring, so a random anchor always has all four diagonals on the board.
		for (int i = 1; i < BOARD_WIDTH - 1; i++)
		{
			xValues.Add(i);
		}
		for (int j = 1; j < BOARD_HEIGHT - 1; j++)
		{
			yValues.Add(j);
		}

		for (int i = 1; i < BOARD_WIDTH - 1; i++)
		{
			for (int j = 1; j < BOARD_HEIGHT - 1; j++)
			{
				xyValues.Add(new Vector2(i, j));
			}
		}
	}
}
