/*
 * Contract for the coin balance. It can add, spend, set or read gold, register store items, and
 * raise OnUpdate with an int.
 */
using System;
using System.Collections.Generic;
using NorneRel.Purchase;

namespace NorneRel.Gold
{
	public interface IGoldManager
	{
		event Action<int> OnUpdate;

		void AddGold(int goldAmount);
		void SpendGold(int goldAmount);
		void SetGold(int goldAmount);
		void AddStoreItem(IItemData itemData);
		void AddStoreItemRange(IEnumerable<IItemData> itemDataRange);
        int GetGold();
	}
}
