/*
 * JSON-serializable level tutorial entry: type, target, title and description text, its event
 * actions and an immediate-UI flag.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("LevelTutorial")]
public class LevelTutorial
{
	public string tutorialType = string.Empty;
	public string target = string.Empty;
	public string title = string.Empty;
	public string description = string.Empty;
	public TutorialEvents events;
	public bool immediatelyShowUI = false;
}
