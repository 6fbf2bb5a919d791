/*
 * Builds and maintains a scrolling friend leaderboard on top of ContinuousListAbstract.
 * StartInitRoutine turns FriendScore entries into FriendRankData, adds the player, sorts and ranks
 * them, and prepends an invite row. Over several frames it then parks the list off-camera, resets
 * the scroll, fills the view and brings the list back. UpdateData patches entries by id in both
 * originalData and the visible dataList and redraws the item bound to the changed index. Pictures
 * that are not cached yet arrive later through OnLoadPicComplete, which feeds into UpdateData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendListController : ContinuousListAbstract<FriendRankData>
{
    private bool hasInitialized;

    #region Override methods

    /// <summary>
    /// Every entry with a matching id is updated, so duplicates all change; name, score, rank and
    /// picture are copied, but displayType is not.
    /// </summary>
    public override void UpdateData(FriendRankData updatedData)
    {
        // Update origin data
        for (int i = 0; i < originalData.Count; i++)
        {
            if (originalData[i].id == updatedData.id)
            {
                originalData[i].name = updatedData.name;
                originalData[i].score = updatedData.score;
                originalData[i].rank = updatedData.rank;
                originalData[i].profilePic = updatedData.profilePic;
            }
        }

        // Update current visible data
        int idx = -1;
        // If several visible entries share the id, idx ends as the last match and only that index
        // is redrawn.
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].id == updatedData.id)
            {
                idx = i;
                dataList[i].name = updatedData.name;
                dataList[i].score = updatedData.score;
                dataList[i].rank = updatedData.rank;
                dataList[i].profilePic = updatedData.profilePic;
            }
        }

        // Update list item with data
        if (idx >= 0)
        {
            // Only items currently bound to idx are repopulated; if the entry is scrolled out of
            // view, no item is redrawn.
            for (int i = 0; i < itemManager.ItemCount; i++)
            {
                ContinuousListItemAbstract<FriendRankData> currFriendItem = itemManager.GetComponentReferenceByIndex(i);
                if (currFriendItem.ItemDataIndex == idx)
                {
                    PopulateListItemWithIndex(currFriendItem, idx);
                }
            }
        }	
    }

    #endregion

    #region Public methods

    public void StartInitRoutine(List<FriendScore> friendScoreList)
    {
        StartCoroutine(InitRoutine(friendScoreList));
    }

    #endregion

    #region Local methods

    /// <summary>
    /// Each step runs in its own frame, and the list is moved back to the origin only after a 0.2
    /// second wait following InitView.
    /// </summary>
    private IEnumerator InitRoutine(List<FriendScore> friendScoreList)
    {
        List<FriendRankData> initData = PrepareListData(friendScoreList);

        yield return 0;

        PlaceOutsideOfCamera();

        yield return 0;

        ResetListPosition();

        yield return 0;

        InitView(initData);

        yield return new WaitForSeconds(0.2f);

        gameObject.transform.localPosition = Vector3.zero;
    }

    private List<FriendRankData> PrepareListData(List<FriendScore> friendScoreList)
    {
        List<FriendRankData> rankList = new List<FriendRankData>();
        for (int fsIdx = 0, fsCount = friendScoreList.Count; fsIdx < fsCount; fsIdx++)
        {
	        FriendScore fs = friendScoreList[fsIdx];
            FriendRankData rankData = new FriendRankData();
	        
	        // Scores whose social id has no FriendData are dropped from the board.
	        FriendData friendData = PPLSDK.FriendStore.GetFriendDataBySocialId(fs.SocialId);
            if (friendData == null)
                continue;
	        
            rankData.name = friendData.Name;
            rankData.id = fs.SocialId;
            rankData.score = fs.Score;
            rankData.displayType = FriendRankItemUI.DisplayType.Rank;

            Texture profilePic = null;
            // A cached picture is used at once; otherwise an asynchronous load is started and
            // OnLoadPicComplete patches the entry later.
            profilePic = DCProfilePicManager.GetInstance().QuickLoadProfilePicture(friendData.SocialId);
            if (profilePic == null)
            {
                DCProfilePicManager.GetInstance().LoadProfilePicture(friendData.SocialId, null, OnLoadPicComplete);
            }
            else
            {
                rankData.profilePic = profilePic;
            }

            rankList.Add(rankData);
        }

        // The player is appended with a provisional rank of n+1, which RearrangePlayersByRank then
        // overwrites.
        IncludePlayerScoreOnList(rankList);
        RearrangePlayersByRank(rankList);

        // Add the invite entry at the top
        FriendRankData inviteData = new FriendRankData();
        inviteData.displayType = FriendRankItemUI.DisplayType.UserInvite;
        // Inserted after ranking, so the invite row is always at index 0, carries no rank, and
        // ranked rows start at index 1 with rank 1.
        rankList.Insert(0, inviteData);

        return rankList;
    }

    private void IncludePlayerScoreOnList(List<FriendRankData> initData)
    {
        int levelSelected = PlayerProfile.GetInstance().SelectedLevel;
        int highScore = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(levelSelected);

        int n = initData.Count;
        FriendRankData playerScore = new FriendRankData();
        playerScore.name = PPLSDK.SocialName;
        playerScore.id = PPLSDK.SocialUserId;
        playerScore.rank = n + 1;
        playerScore.score = highScore;
        playerScore.displayType = FriendRankItemUI.DisplayType.Rank;
	    Texture profilePic = null;
	    profilePic = DCProfilePicManager.GetInstance().QuickLoadProfilePicture(PPLSDK.SocialUserId);
        if (profilePic == null)
        {
	        DCProfilePicManager.GetInstance().LoadProfilePicture(PPLSDK.SocialUserId, null, OnLoadPicComplete);
        }
        else
        {
            playerScore.profilePic = profilePic;
        }

        initData.Add(playerScore);

    }

    private void RearrangePlayersByRank(List<FriendRankData> rankList)
    {
        // Order comes from FriendRankData's default comparer, and ranks are then assigned by
        // position, e.g. the third sorted entry gets rank 3 even if it ties with the second.
        rankList.Sort();

        int rankListCount = rankList.Count;
        for (int i = 0; i < rankListCount; i++)
        {
            rankList[i].rank = i + 1;
        }
    }
    #endregion

    #region Other methods
    public void PlaceOutsideOfCamera()
    {
        // A Y of -2000 keeps the list out of view while it is rebuilt.
        gameObject.transform.localPosition = new Vector3(0.0f, -2000.0f);
    }

    public List<FriendRankData> GetFriendRankData()
    {
        // Returns the live list itself, so callers that change entries change the controller's
        // data.
        return originalData;
    }
    
    public void ResetListPosition()
    {
		// Scrolls back to the top by zeroing the clip offset and the start index before
		// refreshing.
		draggablePanel.panel.clipOffset = new Vector2(0.0f, 0.0f);
        SetStartIndex(0);
        Refresh();
    }
	
    public void OnLoadPicComplete( string socialID, Texture tex)
    {
        // Stops at the first matching id and passes the stored entry itself to UpdateData, which
        // then also updates the visible copy and redraws it.
        int len = originalData.Count;
        for (int i = 0; i < len; i++)
        {
            FriendRankData rankdData = originalData[i];
            if (rankdData.id == socialID)
            {
                rankdData.profilePic = tex;
                UpdateData(rankdData);
                return;
            }
        }
    }
    #endregion
}
