/*
 * JSON-serializable wrapper holding a tutorial's ordered array of actions.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialEvents")]
public class TutorialEvents
{
	public TutorialAction[] actions;
}
