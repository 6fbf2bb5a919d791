/// <summary>
/// Tutorial facts the board needs. TYPE_MISSION_ID gives the levels whose tutorial teaches the
/// first PUB (the puffer fish), so it only runs when that PUB is equipped: the first PUB tutorial
/// level and the level after it that teaches filling the mana meter and firing its 1x2 area.
/// </summary>
public static class DCTutorialState
{
	public enum TYPE_MISSION_ID
	{
		PUFFER_FISH = GameConstants.FIRST_PUB_TUTO_LEVEL,
		ONE_BY_TWO = GameConstants.FILL_MANA_METER_LVL,
	}
}
