/*
 * JSON-serializable settings for a tutorial drag animation: from and to targets, their offsets,
 * the repeat interval and looping.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("DragAnimation")]
public class DragAnimation
{
	public float repeatEveryNSecs;
	public string from = string.Empty;
	public string to = string.Empty;
	public bool loop = true;
	public TutorialVector fromOffset = new TutorialVector();
	public TutorialVector toOffset = new TutorialVector();
}
