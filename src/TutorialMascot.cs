/*
 * Serializable mascot settings for a tutorial step, with both flags false for a new instance.
 */
using UnityEngine;
using System;

using JsonFx.Json;

[Serializable]
[JsonName("TutorialMascot")]
public class TutorialMascot : BaseTransformData
{
	public bool enabled;

	public bool hideAfterTrigger;
	
	public TutorialMascot()
	{
		enabled = false;
		
		hideAfterTrigger = false;
	}
}
