/*
 * Contract that builds an IItemData list, such as input for IGoldManager.AddStoreItemRange.
 */
using System.Collections.Generic;

namespace NorneRel.Purchase 
{
	public interface IItemDataGenerator
	{
		List<IItemData> GenerateItemList();
	}
}
