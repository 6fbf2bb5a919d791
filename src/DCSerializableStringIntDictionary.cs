/*
 * Stores string-to-int pairs in two public parallel lists so they can be serialized, with keys[i]
 * paired with values[i]. Lookups scan the keys list one by one. Add throws on a duplicate key, and
 * Get or Set on a missing key throws ArgumentOutOfRangeException because IndexOf returns -1.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

[Serializable][JsonName("DCSerializableStringIntDictionary")]
public class DCSerializableStringIntDictionary {
    public List<string> keys = new List<string>();
    public List<int> values = new List<int>();

    public List<string> Keys
    {
        get { return keys; }
    }

    public bool ContainsKey(string pKey) {
        return keys.Contains(pKey);
    }

    public void Add(string pKey, int pValue)
    {
        if (ContainsKey(pKey))
        {
            throw new ArgumentException("Dictionary already contains key", pKey.ToString());
        }
        keys.Add(pKey);
        values.Add(pValue);
    }

    public int Get(string pKey)
    {
        return values[keys.IndexOf(pKey)];
    }

    public void Set(string pKey, int value)
    {
        values[keys.IndexOf(pKey)] = value;
    }

    public void Clear()
    {
        keys.Clear();
        values.Clear();
    }
}
