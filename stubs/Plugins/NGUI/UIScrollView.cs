// Stand-in for NGUI: UIScrollView, a dragged view over a clipped panel (no dragging here; positions are set in code).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>Speed left over from the last drag; there is no dragging, so it only changes when code sets it.</summary>
	public Vector3 currentMomentum = Vector3.zero;

	private UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>
	/// Scrolls the content so that 0 shows its left (x) / top (y) edge and 1 its right / bottom edge,
	/// moving the panel one way and its clip offset the other. Content is measured from the child widgets.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		currentMomentum = Vector3.zero;
		UIPanel p = panel;
		if (p == null || !p.hasClipping) return;

		// Back to the unscrolled place first.
		Vector2 offset = p.clipOffset;
		transform.localPosition = transform.localPosition + new Vector3(offset.x, offset.y, 0f);
		p.clipOffset = Vector2.zero;

		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		if (widgets == null || widgets.Length == 0) return;
		float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
		foreach (UIWidget w in widgets)
		{
			Vector3 pos = p.ToPanelSpace(w.transform.position);
			minX = Mathf.Min(minX, pos.x - w.width * 0.5f);
			maxX = Mathf.Max(maxX, pos.x + w.width * 0.5f);
			minY = Mathf.Min(minY, pos.y - w.height * 0.5f);
			maxY = Mathf.Max(maxY, pos.y + w.height * 0.5f);
		}

		Vector4 clip = p.baseClipRegion;
		float spareX = Mathf.Max(0f, (maxX - minX) - clip.z);
		float spareY = Mathf.Max(0f, (maxY - minY) - clip.w);
		// Clip centre that shows the chosen part of the content.
		float left = minX + Mathf.Clamp01(x) * spareX;
		float top = maxY - Mathf.Clamp01(y) * spareY;
		float dx = spareX > 0f ? (left + clip.z * 0.5f) - clip.x : 0f;
		float dy = spareY > 0f ? (top - clip.w * 0.5f) - clip.y : 0f;

		transform.localPosition = transform.localPosition - new Vector3(dx, dy, 0f);
		p.clipOffset = new Vector2(dx, dy);
	}
}
