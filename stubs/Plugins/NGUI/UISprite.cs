// Stand-in for NGUI: UISprite, a widget showing a named sprite of an atlas (name and fill kept, nothing drawn).
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] private string mSpriteName = "";
	[SerializeField] private float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	// A real property: code tweens "fillAmount" by name.
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
