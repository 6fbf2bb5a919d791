// Stand-in for NGUI: UIButton, a clickable object; a click (the OnClick message) runs its onClick list.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick list is running, else null.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>The OnClick message that a click sends to the object.</summary>
	void OnClick()
	{
		if (!enabled) return;
		UIButton previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = previous;
		}
	}
}
