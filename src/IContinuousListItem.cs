/// <summary>
/// One pooled row of a continuous list, bound to a TData value, its list manager, its scroll panel,
/// a data index and a display number.
/// </summary>
public interface IContinuousListItem<TData> where TData : IContinuousListData
{
	void SetData(TData rankData);
	bool VerifyVisibility();
	void SetReferences<T>(int itemDataIndex, ContinuousListAbstract<T> listManager, UIPanel scrollViewPanel) where T : TData;
	void SetItemDataIndex(int index);
	void SetItemNumber(int num);
}
