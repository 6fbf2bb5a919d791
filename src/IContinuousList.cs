/*
 * Scrolling list that shows a long data list through a pool of reused items. InitView takes the
 * data and a start index, UpdateData replaces one entry, RefreshView redraws the items, and Clear
 * empties the list.
 */
using System.Collections.Generic;

public interface IContinuousList<TData> where TData : IContinuousListData
{
	void InitView(List<TData> inDataList, int inStartIndex = 0);
	float GetNormalizedScrollMomentum();
	void UpdateData(TData updatedData);
	void SetStartIndex(int inStartIndex);
	void SetInitData(List<TData> inDataList);
	void RefreshView(int startFromIndex = -1);
	void Clear();
	void RunVisibilityCheck(int itemNumber);
}
