using UnityEngine;

/// <summary>
/// An objective tile that takes several hits (its Level) before it breaks open. Breaking it fully
/// gives bonusScoreOnFullBreak, and SwimmerPrefab (when set) is what swims to the HUD in its place.
/// </summary>
public class DCBreakableTile : DCTile
{
	public int bonusScoreOnFullBreak;

	public GameObject SwimmerPrefab;

	// the board's vertical offset, given when the board is laid out; nothing in this version uses it
	public void SetYOffset(float offset)
	{
	}
}
