/*
 * JSON-serializable camera pan: a named camera, a target name and a duration.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("PanCamera")]
public class PanCamera
{
	public float duration;
	public string cameraName = string.Empty;
	public string target = string.Empty;
}
