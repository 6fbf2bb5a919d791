/*
 * Decorates a tile board with border pieces. For each tile that has a Tile object, it checks which
 * of the eight surrounding cells are blank or off the board. From those flags it places side,
 * outer corner, side connection and inner corner pieces as children of the tile. Pieces come from
 * four pools, each split into an idle stack and a used stack; CreateBorder moves instances between
 * the two and instantiates a prefab only when the idle stack is empty. ResetUsedBorders hides
 * placed pieces and returns them to their idle stacks, so it runs between one SetupBoardBorder
 * call and the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DCBorderSetup : MonoBehaviour {

	/// <summary>
	/// One prefab per border kind, cloned only when that kind's idle stack is empty.
	/// </summary>
	[SerializeField]
	private GameObject outerCornerPrefab;
	[SerializeField]
	private GameObject innerCornerPrefab;
	[SerializeField]
	private GameObject sidePrefab;
	[SerializeField]
	private GameObject sideConnectionPrefab;

	/// <summary>
	/// Idle (_STACK) and in-use (_USED) instances for each kind. All eight stay null until the
	/// first SetupBoardBorder call, so ResetUsedBorders must not run before it.
	/// </summary>
	private Stack<GameObject> OUTER_CORNER_STACK;
	private Stack<GameObject> OUTER_CORNER_USED;
	private Stack<GameObject> INNER_CORNER_STACK;
	private Stack<GameObject> INNER_CORNER_USED;
	private Stack<GameObject> SIDE_BORDER_STACK;
	private Stack<GameObject> SIDE_BORDER_USED;
	private Stack<GameObject> SIDE_CONNECTION_STACK;
	private Stack<GameObject> SIDE_CONNECTION_USED;

	/// <summary>
	/// Picks which prefab and which pair of stacks CreateBorder uses.
	/// </summary>
	private enum BORDER_TYPE {
		OUTER_CORNER,
		INNER_CORNER,
		SIDE_BORDER,
		SIDE_CONNECTION
	}

	/// <summary>
	/// Guards the lazy creation of the stacks, so a later call keeps the pooled instances instead
	/// of replacing the stacks.
	/// </summary>
	private bool isInitialized = false;

	/// <summary>
	/// Walks all tiles row by row and borders each one. Nothing here releases pieces from an
	/// earlier call, so calling it again without ResetUsedBorders first leaves the old pieces in
	/// place next to the new ones.
	/// </summary>
	public void SetupBoardBorder(DiggyCubesGameScene gameScene)
	{
		if(!isInitialized)
		{
			OUTER_CORNER_STACK = new Stack<GameObject>();
			INNER_CORNER_STACK = new Stack<GameObject>();
			SIDE_BORDER_STACK = new Stack<GameObject>();
			SIDE_CONNECTION_STACK = new Stack<GameObject>();
			OUTER_CORNER_USED = new Stack<GameObject>();
			INNER_CORNER_USED = new Stack<GameObject>();
			SIDE_BORDER_USED = new Stack<GameObject>();
			SIDE_CONNECTION_USED = new Stack<GameObject>();
			isInitialized = true;
		}

		DCGameBoard<Transform> board = gameScene.DCGameBoardProperty;
		IEnumerable<GameTile<Transform>> gameTiles = board.AllTilesByRow();

		foreach(GameTile<Transform> gTile in gameTiles)
		{
			Tile tile = GameScene.GetTileFromObject(gTile.UserData);
			// Cells whose user data yields no Tile get no border.
			if(tile == null)
			{
				continue;
			}

			CreateBorderForTile(gTile, board, tile, tile != null ? tile.IsBlank : false);
		}
	}

	/// <summary>
	/// Builds boolean flags from the tile's eight neighbours, then places pieces. Side, outer
	/// corner and side connection pieces go only on non-blank tiles; inner corners can go on any
	/// tile. Each CreateBorder call parents a piece to tile.transform, and the Z (and sometimes Y)
	/// rotation sets which way it faces.
	/// </summary>
	private void CreateBorderForTile(GameTile<Transform> gameTile, DCGameBoard<Transform> board, Tile tile, bool isTileBlank)
	{
		// All four are true as set here, so each side flag below reduces to the neighbour test
		// alone.
		bool pTop = true;
		bool pBottom = true;
		bool pLeft = true;
		bool pRight = true;

		// A side is open when the neighbour one step that way is blank or off the board. Example:
		// a solid tile in the board's top-left cell has no top or left neighbour, so top and left
		// are both true.
		bool top = IsTileBlank(board.GetTopTile(gameTile, 1)) && pTop;
		bool bottom = IsTileBlank(board.GetBottomTile(gameTile, 1)) && pBottom;
		bool left = IsTileBlank(board.GetLeftTile(gameTile, 1)) && pLeft;
		bool right = IsTileBlank(board.GetRightTile(gameTile, 1)) && pRight;

		// Outer corners need both adjoining sides open and the diagonal cell blank too. In the
		// top-left cell example the diagonal is also off the board, so topLeft is true and the
		// tile gets a left side, a top side and an outer corner at 0 degrees.
		bool topLeft = left && top && IsTileBlank(board.GetTopLeftTile(gameTile, 1));
		bool topRight = right && top && IsTileBlank(board.GetTopRightTile(gameTile, 1));
		bool botLeft = left && bottom && IsTileBlank(board.GetBottomLeftTile(gameTile, 1));
		bool botRight = right && bottom && IsTileBlank(board.GetBottomRightTile(gameTile, 1));

		// For example, topRightSide holds when the top is open, the right neighbour is solid and
		// the top-right diagonal is blank.
		bool topRightSide = top && !IsTileBlank(board.GetRightTile(gameTile, 1))
			&& IsTileBlank(board.GetTopRightTile(gameTile, 1));
		bool botRightSide = bottom && !IsTileBlank(board.GetRightTile(gameTile, 1))
			&& IsTileBlank(board.GetBottomRightTile(gameTile, 1));
		bool topLeftSide = left && !IsTileBlank(board.GetBottomTile(gameTile, 1))
			&& IsTileBlank(board.GetBottomLeftTile(gameTile, 1));
		bool botLeftSide = right && !IsTileBlank(board.GetBottomTile(gameTile, 1))
			&& IsTileBlank(board.GetBottomRightTile(gameTile, 1));

		//inner corner
		bool innerTopLeft = !IsTileBlank(board.GetTopTile(gameTile, 1)) && !IsTileBlank(board.GetLeftTile(gameTile, 1))
			&& IsTileBlank(board.GetTopLeftTile(gameTile, 1));
		// An inner corner needs both orthogonal neighbours toward that corner to be solid while
		// the diagonal between them is blank. Example: solid top and right neighbours with a blank
		// top-right cell give innerTopRight, rotated -90.
		bool innerTopRight = !IsTileBlank(board.GetTopTile(gameTile, 1)) && !IsTileBlank(board.GetRightTile(gameTile, 1))
			&& IsTileBlank(board.GetTopRightTile(gameTile, 1));
		bool innerBotLeft = !IsTileBlank(board.GetBottomTile(gameTile, 1)) && !IsTileBlank(board.GetLeftTile(gameTile, 1))
			&& IsTileBlank(board.GetBottomLeftTile(gameTile, 1));
		bool innerBotRight = !IsTileBlank(board.GetBottomTile(gameTile, 1)) && !IsTileBlank(board.GetRightTile(gameTile, 1))
			&& IsTileBlank(board.GetBottomRightTile(gameTile, 1));


		#region for diff combos
		// Blank tiles get no side, outer corner or connection pieces; only the inner corner checks
		// below run for them.
		if(!isTileBlank)
		{
			if(top)
			{
				// The Z rotation orients the single side prefab: 0 for left, -90 for top, 90 for
				// bottom and 180 for right.
				CreateBorder(BORDER_TYPE.SIDE_BORDER, tile.transform, new Vector3(0, 0, -90));
			}
			if(bottom)
			{
				CreateBorder(BORDER_TYPE.SIDE_BORDER, tile.transform, new Vector3(0, 0, 90));
			}
			if(left)
			{
				CreateBorder(BORDER_TYPE.SIDE_BORDER, tile.transform, new Vector3(0, 0, 0));
			}
			if(right)
			{
				CreateBorder(BORDER_TYPE.SIDE_BORDER, tile.transform, new Vector3(0, 0, 180));
			}
			
			if(topLeft)
			{
				CreateBorder(BORDER_TYPE.OUTER_CORNER, tile.transform, new Vector3(0, 0, 0));
			}
			if(topRight)
			{
				CreateBorder(BORDER_TYPE.OUTER_CORNER, tile.transform, new Vector3(0, 0, -90));
			}
			if(botLeft)
			{
				CreateBorder(BORDER_TYPE.OUTER_CORNER, tile.transform, new Vector3(0, 0, 90));
			}
			if(botRight)
			{
				CreateBorder(BORDER_TYPE.OUTER_CORNER, tile.transform, new Vector3(0, 0, 180));
			}
			
			if(topRightSide)
			{
				// Two of the four connection cases turn the same prefab 180 degrees about Y, so
				// the piece faces the other way.
				CreateBorder(BORDER_TYPE.SIDE_CONNECTION, tile.transform, new Vector3(0, 180f, -90f));
			}
			if(botRightSide)
			{
				CreateBorder(BORDER_TYPE.SIDE_CONNECTION, tile.transform, new Vector3(0, 0, 90f));
			}
			if(topLeftSide)
			{
				CreateBorder(BORDER_TYPE.SIDE_CONNECTION, tile.transform, new Vector3(0, 0, 0f));
			}
			if(botLeftSide)
			{
				CreateBorder(BORDER_TYPE.SIDE_CONNECTION, tile.transform, new Vector3(0, 180f, 0f));
			}
		}

		// Checked for blank tiles as well, so a blank cell can also receive inner corners.
		if(innerTopLeft)
		{
			CreateBorder(BORDER_TYPE.INNER_CORNER, tile.transform, new Vector3(0, 0, 0));
		}
		if(innerTopRight)
		{
			CreateBorder(BORDER_TYPE.INNER_CORNER, tile.transform, new Vector3(0, 0, -90));
		}
		if(innerBotLeft)
		{
			CreateBorder(BORDER_TYPE.INNER_CORNER, tile.transform, new Vector3(0, 0, 90));
		}
		if(innerBotRight)
		{
			CreateBorder(BORDER_TYPE.INNER_CORNER, tile.transform, new Vector3(0, 0, 180));
		}
		#endregion
	}

	#region border directions
	//a missing tile (off the board) counts as blank
	private bool IsTileBlank(GameTile<Transform> gameTile)
	{
		if(gameTile == null)
		{
			return true;
		}

		// Every on-board neighbour's user data must yield a Tile, because IsBlank is read from it
		// directly.
		Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
		return tile.IsBlank;
	}

	/// <summary>
	/// Takes an idle instance of the chosen kind, or instantiates a new one when none is idle,
	/// records it as used, then attaches it to the tile. Each pool therefore grows to the largest
	/// number of that kind shown at once.
	/// </summary>
	private void CreateBorder(BORDER_TYPE type, Transform parentTile, Vector3 rot)
	{
		GameObject createdGameObject = null;

		switch(type)
		{
		case BORDER_TYPE.OUTER_CORNER:
			// Pushing a new clone first lets the Pop below run the same way whether or not the
			// pool was empty.
			if(OUTER_CORNER_STACK.Count <= 0)
			{
				OUTER_CORNER_STACK.Push(Instantiate(outerCornerPrefab) as GameObject);
			}

			createdGameObject = OUTER_CORNER_STACK.Pop();
			OUTER_CORNER_USED.Push(createdGameObject);
			break;
		case BORDER_TYPE.INNER_CORNER:
			if(INNER_CORNER_STACK.Count <= 0)
			{
				INNER_CORNER_STACK.Push(Instantiate(innerCornerPrefab) as GameObject);
			}
			
			createdGameObject = INNER_CORNER_STACK.Pop();
			INNER_CORNER_USED.Push(createdGameObject);
			break;
		case BORDER_TYPE.SIDE_BORDER:
			if(SIDE_BORDER_STACK.Count <= 0)
			{
				SIDE_BORDER_STACK.Push(Instantiate(sidePrefab) as GameObject);
			}

			createdGameObject = SIDE_BORDER_STACK.Pop();
			SIDE_BORDER_USED.Push(createdGameObject);
			break;
		case BORDER_TYPE.SIDE_CONNECTION:
			if(SIDE_CONNECTION_STACK.Count <= 0)
			{
				SIDE_CONNECTION_STACK.Push(Instantiate(sideConnectionPrefab) as GameObject);
			}
			
			createdGameObject = SIDE_CONNECTION_STACK.Pop();
			SIDE_CONNECTION_USED.Push(createdGameObject);
			break;
		}

		// Recycled instances were deactivated by ResetUsedBorders, so they have to be switched
		// back on.
		createdGameObject.SetActive(true);
		// The parent is set before the local values. Assigning the parent keeps the world
		// position, and the next line then overwrites it so the piece sits at the tile's origin.
		createdGameObject.transform.parent = parentTile;
		createdGameObject.transform.localPosition = Vector3.zero;
		createdGameObject.transform.localRotation = Quaternion.Euler(rot);
	}
	#endregion

	/// <summary>
	/// Hides every placed piece and moves it back to its idle stack for the next SetupBoardBorder.
	/// The pieces stay parented to their old tiles until they are reused.
	/// </summary>
	public void ResetUsedBorders()
	{
		GameObject rGameObj = null;
		while(OUTER_CORNER_USED.Count > 0)
		{
			rGameObj = OUTER_CORNER_USED.Pop();
			rGameObj.SetActive(false);
			OUTER_CORNER_STACK.Push(rGameObj);
		}

		while(INNER_CORNER_USED.Count > 0)
		{
			rGameObj = INNER_CORNER_USED.Pop();
			rGameObj.SetActive(false);
			INNER_CORNER_STACK.Push(rGameObj);
		}

		while(SIDE_BORDER_USED.Count > 0)
		{
			rGameObj = SIDE_BORDER_USED.Pop();
			rGameObj.SetActive(false);
			SIDE_BORDER_STACK.Push(rGameObj);
		}

		while(SIDE_CONNECTION_USED.Count > 0)
		{
			rGameObj = SIDE_CONNECTION_USED.Pop();
			rGameObj.SetActive(false);
			SIDE_CONNECTION_STACK.Push(rGameObj);
		}
	}
}
