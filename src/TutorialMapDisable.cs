/*
 * JSON-serializable map input switches, with scrolling, marker taps and UI interaction all enabled
 * by default.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialMapDisable")]
public class TutorialMapDisable
{
	public bool enableMapScroll = true;
	public bool enableMarkerTap = true;
	public bool enableUIInteraction = true;
}
