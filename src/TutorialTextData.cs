/*
 * Serializable text reference for a tutorial step; the key stays "None" until set.
 */
using UnityEngine;
using System;

using JsonFx.Json;

[Serializable]
[JsonName("TutorialTextData")]
public class TutorialTextData : BaseTransformData
{
	public string tutorialKey = "None";

    public TutorialTextData()
	{
	}
}
