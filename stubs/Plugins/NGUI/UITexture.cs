// Stand-in for NGUI: UITexture, a widget showing a texture (kept, not drawn).
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] private Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
