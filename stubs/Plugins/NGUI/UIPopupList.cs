// Stand-in for NGUI: UIPopupList, a drop-down of strings.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	[SerializeField] private string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set { mSelectedItem = value; }
	}
}
