// Stand-in for NGUI: UIToggle, a checkbox; a click flips it.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	[SerializeField] private bool mValue;

	public bool value
	{
		get { return mValue; }
		set { mValue = value; }
	}

	/// <summary>The OnClick message that a click sends to the object.</summary>
	void OnClick()
	{
		if (enabled) value = !value;
	}
}
