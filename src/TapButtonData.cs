/*
 * JSON-serializable tutorial tap-button data naming a camera, a target object, a component and a
 * method, with offset and orientation vectors defaulting to zero.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("TapButtonData")]
public class TapButtonData
{
	public string cameraName = string.Empty;
	public string buttonTarget = string.Empty;
	public string componentName = string.Empty;
	public string methodName = string.Empty;
	public TutorialVector offset = new TutorialVector();
	public TutorialVector orientation = new TutorialVector();
}
