/*
 * Shared board constants. Direction NONE names the tile itself rather than a neighbour
 * (GameScene.GetCubeFromGameTile(tile, Constants.Direction.NONE) is the cube on the tile).
 */
public static class Constants
{
	public enum Direction
	{
		NONE,
	}
}
