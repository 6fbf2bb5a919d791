/*
 * Equips the listed item ids once at startup, each with random quality and level, adding an
 * InvEquipment component if the object has none, then removes this script.
 */
using UnityEngine;

#pragma warning disable 1591


using System;

/// <summary>
/// Example script showing how different items can be equipped on the player specified via a list of IDs.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    public int[] itemIDs;

    private void Start()
    {
        if (itemIDs != null && itemIDs.Length > 0)
        {
            InvEquipment eq = GetComponent<InvEquipment>();
            if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

            // Integer Random.Range excludes its upper bound, so quality indices run from 0 to 11.
            const int maxQualityRange = 12;

            for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
            {
                int id = itemIDs[i];
                InvBaseItem item = InvDatabase.FindByID(id);

                if (item != null)
                {
                    InvGameItem gi = new InvGameItem(id, item);
                    gi.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, maxQualityRange);
                    gi.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
                    eq.Equip(gi);
                }
                else Debug.LogWarning("Can't resolve the item ID of " + id);
            }
        }

        // This runs whether or not any ids were given, so the script acts only once per object.
        // Unknown ids are logged and skipped.
        Destroy(this);
    }
}
