// Stand-in for NGUI: UIPanel, the container that orders and clips widgets (values kept; clipping is plain rectangle maths).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private int mDepth;
	[SerializeField] private Vector4 mClipRange = Vector4.zero;
	[SerializeField] private Vector2 mClipOffset = Vector2.zero;

	// A real property: code tweens "alpha" by name.
	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>Clip rectangle in the panel's space: x, y = centre, z = width, w = height. A zero size clips nothing.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>How far the clip rectangle has been moved by scrolling.</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public bool hasClipping
	{
		get { return mClipRange.z > 0f && mClipRange.w > 0f; }
	}

	/// <summary>Offset of a point from the panel's origin, in the panel's space.</summary>
	public Vector3 ToPanelSpace(Vector3 worldPosition)
	{
		return worldPosition - transform.position;
	}

	/// <summary>True when the widget is active and its rectangle overlaps the clip rectangle (or the panel does not clip).</summary>
	public bool IsVisible(UIWidget w)
	{
		if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) return false;
		if (!hasClipping) return true;
		Vector3 p = ToPanelSpace(w.transform.position);
		float cx = mClipRange.x + mClipOffset.x;
		float cy = mClipRange.y + mClipOffset.y;
		return Mathf.Abs(p.x - cx) <= (mClipRange.z + w.width) * 0.5f
			&& Mathf.Abs(p.y - cy) <= (mClipRange.w + w.height) * 0.5f;
	}
}
