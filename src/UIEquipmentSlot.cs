/*
 * An item slot bound to one slot of an InvEquipment. It shows what that slot holds and passes
 * replacements to it. With no equipment set, it shows nothing and returns the offered item
 * unchanged.
 */
using UnityEngine;

#pragma warning disable 1591


using System;

/// <summary>
/// Inventory slot that works with an equipment system.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
    public InvEquipment equipment;
    public InvBaseItem.Slot slot;

    protected override InvGameItem observedItem { get { return equipment != null ? equipment.GetItem(slot) : null; } }

    protected override InvGameItem Replace(InvGameItem item)
    {
        return (equipment != null) ? equipment.Replace(slot, item) : item;
    }
}
