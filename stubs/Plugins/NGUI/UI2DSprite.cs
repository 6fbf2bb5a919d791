// Stand-in for NGUI: UI2DSprite, a widget showing a Unity Sprite (kept, not drawn).
using UnityEngine;

public class UI2DSprite : UIWidget
{
	[SerializeField] private Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}
}
