/*
 * Names for the tile layers that GameScene.GetCubeFromGameTile and Tile.GetObject take.
 */
public static class GameTileLayer
{
	public const int Cube = GameScene.TILE_LAYER_CUBE;
}
