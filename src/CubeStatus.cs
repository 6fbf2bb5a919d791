/*
 * The bomb kind a cube carries; Normal (0) is a plain cube. Board files name these values in
 * their "bombTypes" layer.
 */
public enum CubeStatus
{
	Normal = 0,
	BombLineHorizontal,
	BombLineVertical,
	BombArea,
	BombColor,
	BombCross,
	BombDoubleAreaBomb,
	BombTripleLineClearHorizontal,
	BombTripleLineClearVertical,
	BombBoardClear,
	BombColorLineBombHorizontal,
	BombColorLineBombVertical,
	BombColorAreaBomb,
}
