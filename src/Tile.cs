/*
 * A board cell. It holds one object per layer (GameScene.TILE_LAYER_TOP, _CUBE, _LOWER, _BOTTOM)
 * and tells whether the cell is blank (no tile at all) or blocked (a wall nothing passes).
 * A normal cell is neither; clearing IsBlank also clears IsBlocked.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
	public const int TOTAL_TILE_LAYER = GameScene.TILE_LAYER_MAX;

	[SerializeField]
	private bool isBlank;
	[SerializeField]
	private bool isBlocked;

	// the object held in each layer, null when the layer is empty
	[System.NonSerialized]
	protected Transform[] objects = new Transform[TOTAL_TILE_LAYER];

	public bool IsBlank
	{
		get { return isBlank; }
		set
		{
			isBlank = value;
			if (!value)
			{
				isBlocked = false;
			}
		}
	}

	public bool IsBlocked
	{
		get { return isBlocked; }
		set { isBlocked = value; }
	}

	public bool IsNormal
	{
		get { return !isBlank && !isBlocked; }
	}

	public Transform GetObject(int layer)
	{
		return objects[layer];
	}

	public void SetObject(Transform obj, int layer)
	{
		objects[layer] = obj;
	}

	// true when no layer holds an object
	public virtual bool IsEmpty()
	{
		for (int i = 0; i < objects.Length; ++i)
		{
			if (objects[i] != null)
			{
				return false;
			}
		}
		return true;
	}

	public bool IsEmpty(int layer)
	{
		return objects[layer] == null;
	}

	protected virtual void OnDestroy()
	{
	}
}
