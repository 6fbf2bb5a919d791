/*
 * Cube types of the base engine that DCGachapon keeps PUBs from targeting; no cube of this game
 * has them (its types are 0-13, GameConstants).
 */
public static class CubeType
{
	public const int COIN = -1;
	public const int STAR = -1;
	public const int HAMMER_BLOCKER = -1;
	public const int DIAMOND_CUBE = -1;
	public const int TIMED_BOMB = -1;
}
