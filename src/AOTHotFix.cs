/// <summary>
/// Declares null locals of each generic list type closed over MessageItemData and FriendRankData:
/// the list item, list, item pool, vertical and horizontal behaviours, behaviour base, an int-keyed
/// item dictionary and a plain List. Nothing reads them. Naming these closed generic types in
/// compiled code is what lets an ahead-of-time compiler generate them. A data type shown through
/// these generic lists gets no such reference unless a matching block is added here.
/// </summary>
public static class AOTHotFix {
    //ios上破解Aot的泛型类型
    public static void AOTDummy()
    {
		
        ContinuousListItemAbstract<MessageItemData> _CListItemABS_MIData_278965123 = null;
        ContinuousListAbstract<MessageItemData> _CListABS_MIData_278965123 = null;
        ContinuousListItemPool<MessageItemData> _CListItemPool_MIData_278965123 = null;
        VerticalListBehaviour<MessageItemData> _VerticalListBehav_MIData_278965123 = null;
        HorizontalListBehaviour<MessageItemData> _HorizListBehav_MIData_278965123 = null;
        ContinuousListBehaviourAbstract<MessageItemData> _CListBehavABS_MIData_278965123 = null;
        System.Collections.Generic.Dictionary<int, ContinuousListItemAbstract<MessageItemData>>
            _Dict_int_CListItemABSMIData_278965123 = null;
        System.Collections.Generic.List<MessageItemData> _List_MIData_278965123 = null;


        ContinuousListItemAbstract<FriendRankData> _CListItemABS_FRData_278765123 = null;
        ContinuousListAbstract<FriendRankData> _CListABS_FRData_278765123 = null;
        ContinuousListItemPool<FriendRankData> _CListitemPool_FRData_278765123 = null;
        VerticalListBehaviour<FriendRankData> _VerticalListBehav_FRData_278765123 = null;
        HorizontalListBehaviour<FriendRankData> _HorizListBehav_FRData_278765123 = null;
        ContinuousListBehaviourAbstract<FriendRankData> _CListBehavABS_FRData_278765123 = null;
        System.Collections.Generic.Dictionary<int, ContinuousListItemAbstract<FriendRankData>>
            _Dict_int_CListItemABS_FRData_278765123 = null;
        System.Collections.Generic.List<FriendRankData> _List_FRData_278765123 = null;

    }
}
