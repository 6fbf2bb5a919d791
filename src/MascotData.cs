/*
 * JSON-serializable tutorial mascot settings: which mascot, entering and focus flags, and
 * placement, with scale defaulting to 1 on every axis.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("MascotData")]
public class MascotData
{
	public bool isEntering = false;
	public string mascotToUse = string.Empty;
	public TutorialVector position = new TutorialVector();
	public TutorialVector scale = new TutorialVector(1f, 1f, 1f);
	public TutorialVector rotation = new TutorialVector();
	public bool isFocus = true;
}
