/*
 * JSON-serializable tutorial animation: animation and clip names, placement vectors with scale
 * defaulting to 1, and the UI target and camera it belongs to.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialAnimationData")]
public class TutorialAnimationData
{
	public string animationName = string.Empty;

	public string clipName = string.Empty;

	public TutorialVector position = new TutorialVector();
	public TutorialVector scale = new TutorialVector(1f, 1f, 1f);
	public TutorialVector rotation = new TutorialVector();

	public string uiTarget = string.Empty;
	public string uiCamera = string.Empty;
}
