// Stand-in for NGUI: UITable, which places its active children in rows and columns sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>Children per row; 0 means one row.</summary>
	public int columns = 1;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

	/// <summary>Size of a child: that of its widget, or nothing when it has none.</summary>
	private static Vector2 SizeOf(Transform child)
	{
		UIWidget w = child.GetComponent<UIWidget>();
		return w != null ? new Vector2(w.width, w.height) : Vector2.zero;
	}

	/// <summary>Lays the children out from the top-left, left to right then downwards, each column as wide and each row as tall as its largest child.</summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
		}
		if (children.Count == 0) return;

		int cols = columns > 0 ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; i++)
		{
			Vector2 size = SizeOf(children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
		}

		for (int i = 0; i < children.Count; i++)
		{
			int c = i % cols, r = i / cols;
			float x = padding.x;
			for (int k = 0; k < c; k++) x += colWidth[k] + padding.x * 2f;
			float y = -padding.y;
			for (int k = 0; k < r; k++) y -= rowHeight[k] + padding.y * 2f;
			Vector3 pos = children[i].localPosition;
			children[i].localPosition = new Vector3(x + colWidth[c] * 0.5f, y - rowHeight[r] * 0.5f, pos.z);
		}
	}
}
