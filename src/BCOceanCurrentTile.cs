/*
 * Ties an ocean-current tile to its board cell and finds the cell the current leads to. Start
 * converts the local position into board coordinates and caches that cell, and SetDirection stores
 * a direction and turns the view to match. GetNextTile asks the board for the neighbour one step
 * that way, so it relies on Start having found the cell.
 */
using UnityEngine;

public class BCOceanCurrentTile : DCTile
{
    GameTile<Transform> myGameTile;
    [SerializeField] OceanCurrentDirection currentDirection;

	public GameTile<Transform> MyGameTile
	{
		get
		{
			return myGameTile;
		}
	}

	protected override void Start()
	{
		base.Start();

		int x = Mathf.FloorToInt(transform.localPosition.x);
		// Local y runs negative down the board, so the row is the absolute floored value: local
		// (3.2, -4.5) floors to (3, -5) and maps to column 3, row 5.
		int y = Mathf.Abs(Mathf.FloorToInt(transform.localPosition.y));
		DCGameBoard<Transform> board = DiggyCubesGameScene.Instance.DCGameBoardProperty;

		// Off-board positions leave myGameTile unset.
		if (x < 0 || x >= board.Width || y < 0 || y >= board.Height)
			return;

		myGameTile = board[x, y];
	}

    public OceanCurrentDirection CurrentDirection
    {
        get
        {
            return currentDirection;
        }
    }

    public void SetDirection(OceanCurrentDirection direction)
    {
        currentDirection = direction;
        InitializeRotation();
    }

    private void InitializeRotation()
    {
        Vector3 rotation = Vector3.zero;
        // GO_UP and any unlisted value keep zero rotation.
        switch (currentDirection)
        {
            case OceanCurrentDirection.GO_DOWN: rotation = new Vector3(0, 0, 180); break;
            case OceanCurrentDirection.GO_RIGHT: rotation = new Vector3(0, 0, 270); break;
            case OceanCurrentDirection.GO_LEFT: rotation = new Vector3(0, 0, 90); break;
        }

        masterView.transform.localRotation = Quaternion.Euler(rotation);
    }

    public GameTile<Transform> GetNextTile()
    {
        GameTile<Transform> nextTile = myGameTile;
        DCGameBoard<Transform> board = DiggyCubesGameScene.Instance.DCGameBoardProperty;
        switch (currentDirection)
        {
            case OceanCurrentDirection.GO_UP:
                nextTile = board.GetTopTile(myGameTile, 1);
                break;
            case OceanCurrentDirection.GO_DOWN:
                nextTile = board.GetBottomTile(myGameTile, 1);
                break;
            case OceanCurrentDirection.GO_RIGHT:
                nextTile = board.GetRightTile(myGameTile, 1);
                break;
            case OceanCurrentDirection.GO_LEFT:
                nextTile = board.GetLeftTile(myGameTile, 1);
                break;
        }
        return nextTile;
    }
}
