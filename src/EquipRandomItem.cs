/*
 * On click, picks a random item from the first inventory database and equips it on the assigned
 * equipment with random quality and level. Does nothing when no equipment is assigned or the
 * database has no items.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 1591


using System;

/// <summary>
/// Example script showing how a random item can be equipped from the first inventory database in the game
/// when the object gets clicked on.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
    public InvEquipment equipment;

    void OnClick()
    {
        if (equipment == null) return;
        List<InvBaseItem> items = InvDatabase.list[0].items;
        if (items.Count == 0) return;

        const int maxQualityRange = 12;

        // Integer Range excludes its maximum, so any list index from 0 to Count-1 can be picked.
        int index = UnityEngine.Random.Range(0, items.Count);
        InvBaseItem item = items[index];
        InvGameItem gi = new InvGameItem(index, item);
        gi.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, maxQualityRange);
        gi.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
        equipment.Equip(gi);
    }
}
