/*
 * What on a tile a PUB (gachapon) may target: a cube, a bomb, a breakable tile or an obstacle
 * (DCGachapon.CategoryCheckThisTilePlease).
 */
public enum GachaponTargetCategory
{
	Cube,
	Bombs,
	BreakableTile,
	Obstacles,
}
