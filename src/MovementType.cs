/*
 * How the player moves cubes on the board; GameScene.FindAllPossibleMoves reports it to the
 * virtual player.
 */
public enum MovementType
{
	SwapTile,
}
