/*
 * Where a tutorial object (mask, animation, mascot, text) is put: an offset x, y (from the object
 * named transformTarget, when that is set and not "None", else a local position), its scale and
 * its rotation in degrees. convertToWorldCoordinate maps the target's world position to the
 * tutorial's UI first.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("BaseTransformData")]
public class BaseTransformData
{
	public float x;
	public float y;
	public float scaleX = 1f;
	public float scaleY = 1f;
	public float rotateX;
	public float rotateY;
	public float rotateZ;
	public string transformTarget = "None";
	public bool convertToWorldCoordinate;
}
