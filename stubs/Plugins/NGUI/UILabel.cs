// Stand-in for NGUI: UILabel, a widget showing text (the text is kept, not drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
