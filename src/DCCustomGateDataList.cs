/*
 * Serializable list of gate records, tagged with a JsonFx type name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

[Serializable]
[JsonName("DCCustomGateDataList")]
public class DCCustomGateDataList : List<DCCustomGateData>
{
    public DCCustomGateDataList()
    {

    }
}
