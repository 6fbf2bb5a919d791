// Stand-in for NGUI: UIGrid, which places its active children in fixed-size cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells per row (Horizontal) or per column (Vertical); 0 means one unbroken line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	/// <summary>Puts each child (in hierarchy order) at its cell's local position, from the top-left going right and down.</summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
		}

		for (int i = 0; i < children.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int place = maxPerLine > 0 ? i % maxPerLine : i;
			int column = arrangement == Arrangement.Horizontal ? place : line;
			int row = arrangement == Arrangement.Horizontal ? line : place;
			Vector3 pos = children[i].localPosition;
			children[i].localPosition = new Vector3(column * cellWidth, -row * cellHeight, pos.z);
		}
	}
}
