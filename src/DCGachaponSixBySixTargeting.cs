/*
 * Picks a six-by-six block of board tiles for a gachapon. The block spans columns X-2 to X+3 and
 * rows Y to Y+5 from an anchor tile, and only tiles on the board that pass the gachapon's category
 * check are kept. The anchor comes either from a shuffled list of interior cells or from a board
 * world position converted to a column and row. InitializeRandomIndexers must run before
 * FindRandomTargets, since it builds the list that is shuffled.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponSixBySixTargeting : DCPubTargetingSystem
{
	public DCGachaponSixBySixTargeting(DCGachapon pGachapon) : base(pGachapon)
	{
	}
	
	override protected void FindRandomTargets()
	{
		// Takes the first shuffled interior cell whose tile passes the category check; if none
		// passes, gachapon.targets is left as it was.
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

	//this function is for manual selection of 6x6 targets from a board world position
	override public void FindTargetsFromBoardWorldPosition(Vector3 boardWorldPos)
	{
		int indexX = Mathf.RoundToInt(boardWorldPos.x);
		// Rows grow as y falls; only the column is clamped below, so y must lie over the board.
		int indexY = -Mathf.RoundToInt(boardWorldPos.y - DiggyCubesGameScene.Instance.BoardYOffset);
		

		// This is the fraction of x + 0.5. Together with the rounding above, it maps any x from
		// 3.0 up to just under 4.0 to column 3: x = 3.8 rounds to 4 with fraction 0.3, so one is
		// subtracted.
		float boardWorldPosDif = Mathf.Abs((boardWorldPos.x + 0.5f) % 1.0f);
		
		
		
		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		int BOARD_WIDTH = mGameScene.BoardWidth;
		int BOARD_HEIGHT = mGameScene.BoardHeight;


		if (boardWorldPosDif < 0.5f)
		{
			indexX = Mathf.Clamp(indexX - 1, 0, mGameScene.BoardWidth - 1);
		}
		else if (boardWorldPosDif >= 0.5f)
		{		
			indexX = Mathf.Clamp(indexX, 0, mGameScene.BoardWidth - 1);
		}
						
		GameTile<Transform> tile = DiggyCubesGameScene.Instance.DCGameBoardProperty[indexX, indexY];
			
		gachapon.TargetSystem.FindTargetsFromSelectedTile(tile);
	}
	
	override protected void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
	{
		gachapon.targets = new List<GameTile<Transform>>();
		
		List<Vector2> xyValuesTemp = new List<Vector2>();

		for (int i = 0; i < 6; i++)
		{
			xyValuesTemp.Add( new Vector2(selectedTile.X - 2, selectedTile.Y + i) );
			xyValuesTemp.Add( new Vector2(selectedTile.X - 1, selectedTile.Y + i) );
			xyValuesTemp.Add( new Vector2(selectedTile.X, selectedTile.Y + i) );
			xyValuesTemp.Add( new Vector2(selectedTile.X + 1, selectedTile.Y + i) );
			xyValuesTemp.Add( new Vector2(selectedTile.X + 2, selectedTile.Y + i) );	
			xyValuesTemp.Add( new Vector2(selectedTile.X + 3, selectedTile.Y + i) );
		}
		

		
		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		int BOARD_WIDTH = mGameScene.BoardWidth;
		int BOARD_HEIGHT = mGameScene.BoardHeight;		
		
		// An anchor at (0, 0) leaves only columns 0 to 3 on the board, so at most 24 of the 36
		// candidates survive.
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
	
		// Leaves out the border, so an 8 by 8 board yields 36 interior cells.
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
