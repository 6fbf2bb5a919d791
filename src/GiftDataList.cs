/*
 * A list of gift stacks kept as user data. Merging adds another list's quantities onto matching
 * stacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftDataList : List<GiftData>, IUserData {
    public void GenerateDefaultData() {
        Clear();
    }
    public void MergeWith(GiftDataList old) {
        foreach (GiftData gift in old) {
            // Stacks match on GiftType and LevelId, with null matching null. For example, 2 and 3
            // of the same gift merge into 5, and unmatched gifts from old are added as the same
            // objects.
            GiftData sameGift = Find (r => r.GiftType == gift.GiftType && r.LevelId == gift.LevelId);
            if (sameGift != null) {
                sameGift.Quantity += gift.Quantity;
            }
            else {
                Add (gift);
            }
        }
    }
}
