/*
 * Maps string keys to ints through parallel lists, using an indexer. A missing key throws
 * ArgumentOutOfRangeException, since IndexOf returns -1.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

[Serializable][JsonName("DummyJsonSubclassSerializable")]
public class DummyJsonSubclassSerializable {
    public List<string> keys = new List<string>();
    public List<int> values = new List<int>();

    public int this[string pKey]
    {
        get { return values[keys.IndexOf(pKey)]; }
        set { values[keys.IndexOf(pKey)] = value; }
    }
}
