/*
 * A leaderboard list controller whose UpdateData copies a new profile picture onto every entry
 * with the same id in both data lists. It then redraws any pooled row currently showing the last
 * matching data index.
 */
using UnityEngine;

public class ContinuousListController : ContinuousListAbstract<SampleRankData> {

	public override void UpdateData(SampleRankData updatedData)
	{
		for(int i = 0; i < originalData.Count; i++)
		{
			if(originalData[i].id == updatedData.id)
			{
				originalData[i].profilePic = updatedData.profilePic;
			}
		}
		
		int itemDataIndex = -1;
		for(int i = 0; i < dataList.Count; i++)
		{
			if(dataList[i].id == updatedData.id)
			{
				// With duplicate ids, the last match decides which row is redrawn.
				itemDataIndex = i;
				dataList[i].profilePic = updatedData.profilePic;
			}
		}
		
		//found
		if(itemDataIndex >= 0)
		{		
			for(int i = 0; i < itemManager.ItemCount; i++)
			{
				ContinuousListItemAbstract<SampleRankData> componentReference = itemManager.GetComponentReferenceByIndex(i);
				// Only a row bound to that data index is redrawn; off-screen entries pick the
				// picture up when recycled.
				if(componentReference.ItemDataIndex == itemDataIndex)
				{
					PopulateListItemWithIndex(componentReference, itemDataIndex);
				}
			}	
		}
	}
}
