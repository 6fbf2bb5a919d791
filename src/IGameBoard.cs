using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IGameBoard
{
	public IGameBoard()
	{
	}
	
	public class Move
	{
		public List<IGameTile> Tiles;
		public IGameTile From;
		public IGameTile To;
		
		// Number of tiles in the Move
		public uint uiCount;
	}
	
	// Delegate for notification of new legal moves
	public delegate void OnNewMoveFoundDelegate(IGameBoard.Move Move);
	

	// Adjacent tiles that are in bounds
    public virtual IEnumerable AdjacentTiles(int x, int y)
    {
        return null;
    }
}
