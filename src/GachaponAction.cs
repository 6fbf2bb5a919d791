/*
 * What a PUB (gachapon) does to its targets when fired: collect cubes, tiles and/or obstacles,
 * turn cubes into bombs, shuffle, add score, or a custom action of its animation.
 */
public enum GachaponAction
{
	CollectCubes,
	CollectTiles,
	CollectTilesAndCubes,
	CollectObstacles,
	CollectTilesCubesAndObstacles,
	CollectTilesCubesAndObstaclesPlusMove,
	FullCollect,
	CollectAllCubesOfSameType,
	DestroyTilesOfSameType,
	DestroyAllObstacles,
	TransformToBombAreaBomb,
	TransformToBombSuperAreaBomb,
	TransformToBombColorBomb,
	TransformToBombColumnBomb,
	TransformToBombRowBomb,
	TransformToBombCrossBomb,
	TransformToRandomBombAndCollect,
	TransformToRandomLineBombAndCollect,
	ForceShuffle,
	IncreaseScore,
	Custom,
}
