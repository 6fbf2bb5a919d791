/*
 * JSON-serializable placement of one named UI element for tutorial highlights, with mask and
 * camera-centering options.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialUIData")]
public class TutorialUIData
{
	public string uiName = string.Empty;
	public TutorialVector position = new TutorialVector();
	public TutorialVector scale = new TutorialVector(1f, 1f, 1f);
	public TutorialVector rotation = new TutorialVector();
	public string mask = string.Empty;
	public MapCameraType centerToCamera = MapCameraType.NONE;

	/// <summary>
	/// Sets position and rotation to zero and scale to 1 on each axis, the same values the field
	/// initializers give.
	/// </summary>
	public TutorialUIData ()
	{
		position = new TutorialVector();
		rotation = new TutorialVector();
		scale = new TutorialVector();
		scale.x = scale.y = scale.z = 1.0f;
	}
}
