using UnityEngine;

/// <summary>
/// A tile holding a collectible. While a required one is not yet collected (its Level is above 0)
/// the board does not count as cleared.
/// </summary>
public class DCTargetObjectTile : DCTile
{
	[SerializeField]
	private bool isCollectibleRequired;

	public bool IsCollectibleRequired
	{
		get { return isCollectibleRequired; }
	}

	public bool IsCollected
	{
		get { return Level <= 0; }
	}
}
