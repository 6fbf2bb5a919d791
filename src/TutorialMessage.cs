/*
 * JSON-serializable tutorial message: narrator, text edited as multiline in the Unity inspector,
 * and placement with scale defaulting to 1.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialMessage")]
public class TutorialMessage
{
	public string narrator = string.Empty;

	[Multiline]
	public string text = string.Empty;

	public TutorialVector position = new TutorialVector();
	public TutorialVector scale = new TutorialVector(1f, 1f, 1f);
	public TutorialVector rotation = new TutorialVector();
}
