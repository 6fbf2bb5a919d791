using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("MapTutorialData")]
public class MapTutorialData
{
	public string tutorialType = string.Empty;
	public string id = string.Empty; // Must be unique per Map Tutorial Data.
	public string map_target = string.Empty;
	public TutorialEvents events;
}
