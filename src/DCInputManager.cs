using UnityEngine;

/// <summary>
/// The board's input: the touch/mouse reading of M3InputManager, plus the board cell under the
/// input (column x, row y; tile (x, y) sits at (x, BoardYOffset - y) in the world) and how long the
/// input has been held.
/// </summary>
public class DCInputManager : M3InputManager
{
	private static DCInputManager instance;

	// seconds the input has been held down since it was pressed or the time was last reset
	public float HoldTime { get; private set; }

	public static new DCInputManager GetInstance()
	{
		if (instance == null)
		{
			GameObject gameObject = new GameObject("DCInputManager");
			instance = gameObject.AddComponent<DCInputManager>();
		}
		return instance;
	}

	public Vector2 GetGameTileIndex()
	{
		Vector2 input = GetInputPosition();
		return new Vector2(Mathf.RoundToInt(input.x), -Mathf.RoundToInt(input.y - DiggyCubesGameScene.Instance.BoardYOffset));
	}

	public void ResetHoldTime()
	{
		HoldTime = 0;
	}

	void Update()
	{
		if (GetInputHold())
		{
			HoldTime += Time.deltaTime;
		}
		else
		{
			HoldTime = 0;
		}
	}
}
