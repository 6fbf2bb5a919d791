/*
 * Serializable settings for one tutorial animation. New instances start with "None" for every
 * string field, playback on, and both clip flags off.
 */
using UnityEngine;
using System;

using JsonFx.Json;

[Serializable]
[JsonName("TutorialAnimation")]
public class TutorialAnimation : BaseTransformData
{
	public string animationType;

	public string playClip;

	public bool playAnimation;

	public bool isClip;

	public string hideTilLoop;

	public bool hasCompletedClip;
	
    public TutorialAnimation()
	{
		animationType = "None";
		playClip = "None";
		playAnimation = true;
		isClip = false;
		hideTilLoop = "None";
		hasCompletedClip = false;
	}
}
