/*
 * Exposes the grid's current size and lets callers set it directly; a later UpdateSize call
 * overwrites a size set by OverrideSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class uMenuGridGroup : uGridGroupUtil 
{
	public float GridWidth	{get{return gridRect.sizeDelta.x;}}
	public float GridHeight	{get{return gridRect.sizeDelta.y;}}
	
	public void OverrideSize(float width, float height)
	{
		gridRect.sizeDelta = new Vector2( width, height);
	}
}
