/*
 * Describes one tutorial highlight mask; CheckDefaults fills in "RoundMask" as the type when none
 * is given.
 */
using UnityEngine;
using System;

using JsonFx.Json;

[Serializable]
[JsonName("MaskPosition")]
public class MaskPosition : BaseTransformData
{
    public string maskType;

	public MaskPosition()
	{
		
	}

    public void CheckDefaults()
    {
        if (string.IsNullOrEmpty(maskType))
        {
            maskType = "RoundMask";
        }
    }
}
