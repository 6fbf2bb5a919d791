/*
 * Gift module built on AbstractModule: it always reports itself online, builds its URL from the
 * user item id, turns the backend's gift JSON into a TestGiftDataList, and merges old data by
 * adding quantities. AddGift updates the local list, queues a JSON transaction, saves and sends in
 * that order; LoadGiftFromServer starts a remote reload.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class TestModule : AbstractModule<TestGiftDataList>
{
    protected override bool isOnline()
    {
        return true;
    }

    protected override TestGiftDataList convertBackendResultToUserData(string body)
    {
        getGiftResult gifts = JsonReader.Deserialize<getGiftResult>(body);
        TestGiftDataList list = new TestGiftDataList();
        foreach(getGiftData g in gifts.gifts)
        {
            TestGiftData newGift = new TestGiftData();
            newGift.GiftType = g.giftType;
            newGift.LevelId = g.levelNumber;
            newGift.Quantity = g.giftAmount;
            list.Add(newGift);
        }
        return list;
    }

    protected override string genereateModuleUrl(string userId, string userItemId)
    {
        // userId is ignored, e.g. userItemId "abc" gives "/api/v2/user_items/abc/gifts".
        return "/api/v2/user_items/" + userItemId + "/gifts";
    }

    /// <summary>
    /// Changes newData in place and returns that same list.
    /// </summary>
    protected override TestGiftDataList mergeWithOldData(TestGiftDataList newData, TestGiftDataList oldData)
    {
        newData.MergeWith(oldData);
        return newData;
    }

    /// <summary>
    /// Always records level 1 and leaves Quantity at its default; e.g. "bomb" gives
    /// {"addGifts":[{"levelNumber":1, "giftType":"bomb"}],"useGifts":[]}.
    /// </summary>
    public void AddGift(string giftType)
    {
        TestGiftData newGift = new TestGiftData();
        newGift.LevelId = 1;
        newGift.GiftType = giftType;
        userData.Add(newGift);
        string targetGiftData =  "{\"addGifts\":[{\"levelNumber\":" + newGift.LevelId + ", \"giftType\":\"" + giftType + "\"}]," +
                            "\"useGifts\":[]}";
        addTransaction(targetGiftData);
        saveLocally();
        sendChangeToServer();
    }

    public TestGiftData LoadGift(string giftType)
    {
        // Returns the first gift of that type at any level, or null when none match.
        TestGiftData targetGiftData = userData.Find((TestGiftData g) =>
        {
            return g.GiftType == giftType;
        });
        return targetGiftData;
    }
    
    public void LoadGiftFromServer()
    {
        loadRemotely();
    }

    private class getGiftResult
    {
        public getGiftData[] gifts;
    }

    private class getGiftData
    {
        public Nullable<int> levelNumber;
        public string giftType;
        public int giftAmount;
    }
}

public class TestGiftDataList : List<TestGiftData>, IUserData
{
    public void GenerateDefaultData()
    {
        Clear();
    }
    
    /// <summary>
    /// Gifts are matched on both type and level: a match has the old quantity added to it,
    /// otherwise the old object itself is appended. E.g. new (bomb, 1, 2) and old (bomb, 1, 3) give
    /// bomb quantity 5.
    /// </summary>
    public void MergeWith(TestGiftDataList old)
    {
        foreach (TestGiftData gift in old)
        {
            TestGiftData targetRedeemedGift = Find(r => r.GiftType == gift.GiftType && r.LevelId == gift.LevelId);
            if (targetRedeemedGift != null)
            {
                targetRedeemedGift.Quantity += gift.Quantity;
            }
            else
            {
                Add(gift);
            }
        }
    }
}
