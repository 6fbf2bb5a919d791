// Stand-in for NGUI: UIWidget, the base of every drawn NGUI element; it only holds its values (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] private Color mColor = Color.white;
	[SerializeField] private int mDepth;
	[SerializeField] private int mWidth = 100;
	[SerializeField] private int mHeight = 100;

	// Real properties: code tweens "color" and "alpha" by name and reads them by reflection.
	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 0 ? 0 : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 0 ? 0 : value; }
	}

	/// <summary>Resizes the widget to its source art; with no art there is nothing to match.</summary>
	public virtual void MakePixelPerfect() { }
}
