/*
 * JSON-serializable pair of integer x and y values for a grid position.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("GridPosition")]
public class GridPosition
{	
	public int x;
	public int y;
}
