/*
 * The board part of a tutorial step: the cells to highlight (merged into one mask or one mask
 * each), cells with round masks, cubes to throb, and the one swap the player is shown (pickedTile
 * with tileToSwap). When the step names no such tile, any tile is allowed.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("BoardHighlights")]
public class BoardHighlights
{
	public GridPosition[] grids;
	public bool mergeGrids;
	public GridPosition[] roundMask;
	public GridPosition[] throbTarget;
	public GridPosition pickedTile;
	public GridPosition tileToSwap;

	public bool IsPickedTile(int x, int y)
	{
		return IsAt(pickedTile, x, y);
	}

	public bool IsTileToSwap(int x, int y)
	{
		return IsAt(tileToSwap, x, y);
	}

	private static bool IsAt(GridPosition position, int x, int y)
	{
		return position == null || (position.x == x && position.y == y);
	}
}
