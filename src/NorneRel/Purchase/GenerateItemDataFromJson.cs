/*
 * Builds the store item list from the Resources text asset "ItemDataList", deserialised with
 * JsonFx into ItemData and returned as IItemData.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

using NorneRel;
using NorneRel.Data;

namespace NorneRel.Purchase
{
	public class GenerateItemDataFromJson : IItemDataGenerator
	{
        #region IItemDataGenerator

        public List<IItemData> GenerateItemList()
        {
            TextAsset jsonDataFile = Resources.Load<TextAsset> ("ItemDataList");
	        // Resources.Load returns null when the asset is absent, so this line then throws.
	        string jsonString = jsonDataFile.text;
			List<ItemData> itemList = new List<ItemData>(JsonReader.Deserialize<ItemData[]>(jsonString));
            return itemList.ConvertAll(input => (IItemData)input);
        }

        #endregion IItemDataGenerator
	}
}
