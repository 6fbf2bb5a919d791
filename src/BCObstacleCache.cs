using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board tiles that hold an obstacle of one kind (e.g. the multiplying blockers that spread
/// each turn). A tile is held once.
/// </summary>
public class BCObstacleCache
{
	private List<GameTile<Transform>> tiles = new List<GameTile<Transform>>();

	public bool HasObstacle
	{
		get { return tiles.Count > 0; }
	}

	public void AddObstacle(GameTile<Transform> gameTile)
	{
		if (!tiles.Contains(gameTile))
		{
			tiles.Add(gameTile);
		}
	}

	public void RemoveObstacle(GameTile<Transform> gameTile)
	{
		tiles.Remove(gameTile);
	}
}
