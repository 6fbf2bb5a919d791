/*
 * Fills a friends leaderboard grid for one level from the social SDK's friend scores.
 * LoadUserFriends clears the grid and adds an invite row. When there are no scores it adds only
 * the player's own row; otherwise it builds rank entries for the level's friends plus the player,
 * sorts them and adds the visible rows. originalList holds the entries of the current build, and
 * both paths end by starting LoadProfilePictures, which fetches a picture per entry and routes it
 * through OnLoadPicComplete to the matching grid row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class uFriendsList : MonoBehaviour {
	[SerializeField]
	private uGridGroupUtil friendsGroup;

    private List<FriendRankData> originalList = new List<FriendRankData>();

	public void LoadUserFriends(int selectedLevel) {
        // Without a login the grid keeps whatever it showed before, since Clear comes after this
        // check.
        if (!PPLSDK.IsLoggedIn) {
            return;
        }

		friendsGroup.Clear();
        originalList = new List<FriendRankData>();

        // The invite row is always the first grid element and the first list entry.
        GameObject userInviteButton = friendsGroup.AddElement();
        FriendRankData userInvite = new FriendRankData();
        userInvite.displayType = FriendRankItemUI.DisplayType.UserInvite;
        originalList.Insert(0, userInvite);

        if (userInviteButton != null) {
            uFriendRankItemUI btnUI = userInviteButton.GetComponent<uFriendRankItemUI>();

            if (btnUI != null) {
                btnUI.SetData(userInvite);
            }
        }

        // Levels are 1-based while the score list is 0-based, so level 3 reads _tmpScores[2].
        int selectedLevelOnIndex = selectedLevel - 1;
        FriendScoreList _tmpScores = PPLSDK.FriendStore.GetFriendScoreList();

        // Phase 0: No scores
        if (_tmpScores == null || _tmpScores.Count <= 0) {
            // Manually process the only score we DO have
            IncludePlayerScoreOnList(originalList);

            // Add final score to list
            GameObject rankPlayer = friendsGroup.AddElement();
            if (rankPlayer != null) {
                uFriendRankItemUI uiFr = rankPlayer.GetComponent<uFriendRankItemUI>();
                if (uiFr != null) {
                    // The player's row is the last entry, added after the invite; its rank stays
                    // at the value IncludePlayerScoreOnList gave it, 2 here, since no sort runs on
                    // this path.
                    uiFr.SetData(originalList[originalList.Count - 1]);
                }
            }

            StartCoroutine(LoadProfilePictures());
            return;
        }

        // Phase 1: Scores found
        try {
            // An index past the end of the list, or any exception while processing, lands in the
            // catch, which logs the level and list size; rows already added stay in the grid.
            FriendScoreLevel scores = _tmpScores[selectedLevelOnIndex];
            List<FriendScore> tmpValue = scores.FriendScoreList;

            ProcessScoresOnLevel(tmpValue);

        } catch (System.Exception e) {
            Debug.LogError("Error setting up score for level " + selectedLevel + " (tmpScoreList has " + 
                _tmpScores.Count + " elements): " + e);
        }
    }

    /// <summary>
    /// Replaces originalList with a fresh list, so the invite entry added by LoadUserFriends is no
    /// longer in it, though its grid row remains.
    /// </summary>
    private void ProcessScoresOnLevel(List<FriendScore> friendScoreList) {
        // Phase 1: Create a temporary hiscore list based on the friends score list
        originalList = new List<FriendRankData>();

        // Add yourself to the rank list
        IncludePlayerScoreOnList(originalList);

        int friendScoreCount = friendScoreList.Count;
        for (int i = 0; i < friendScoreCount; i++) {
            FriendScore rankScore = friendScoreList[i];

            FriendRankData rankData = new FriendRankData();
            // Friends whose social id has no friend data are skipped entirely, so they get no
            // entry, no rank and no row.
            FriendData frndData = PPLSDK.FriendStore.GetFriendDataBySocialId(rankScore.SocialId);
            if (frndData == null) {
                continue;
            }

            rankData.name = frndData.Name;
            rankData.id = rankScore.SocialId;
            rankData.score = rankScore.Score;
            rankData.displayType = FriendRankItemUI.DisplayType.Rank;

            originalList.Add(rankData);
        }

        // Phase 2: Start with position
        RearrangePlayersByRank(originalList);

        // Phase 3: Load friend profile pictures
        StartCoroutine(LoadProfilePictures());
    }

    /// <summary>
    /// The score comes from the profile's selected level rather than from a parameter. The rank is
    /// a provisional count plus one, which RearrangePlayersByRank overwrites on the scores path.
    /// </summary>
    private void IncludePlayerScoreOnList(List<FriendRankData> originalList) {
        // Get player's current level and score
        int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
        int playerScore = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(selectedLevel);

        // Get friend's scorecount
        int friendListCount = originalList.Count;

        FriendRankData playerRankData = new FriendRankData();
        playerRankData.name = PPLSDK.SocialName;
        playerRankData.id = PPLSDK.SocialUserId;
        playerRankData.rank = friendListCount + 1;
        playerRankData.score = playerScore;
        playerRankData.displayType = FriendRankItemUI.DisplayType.Rank;
        originalList.Add(playerRankData);
    }

    /// <summary>
    /// Sorts with FriendRankData's own ordering, then numbers entries 1 to n in that order. Only
    /// the first five and the player's entry get grid rows: with eight entries and the player at
    /// index 6, rows are added for ranks 1 to 5 and 7.
    /// </summary>
    private void RearrangePlayersByRank(List<FriendRankData> rankList) {
        rankList.Sort();

        int rankListCount = rankList.Count;

        for (int j = 0; j < rankListCount; j++) {
            rankList[j].rank = j + 1;

            // DISPLAY: Top 5 and self in list
            if (j < 5 || rankList[j].id == PPLSDK.SocialUserId) {
                GameObject rankObj = friendsGroup.AddElement();
                if (rankObj != null) {
                    uFriendRankItemUI uiFr = rankObj.GetComponent<uFriendRankItemUI>();
                    if (uiFr != null) {
                        uiFr.SetData(rankList[j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits one fixed update before requesting pictures. Pictures returned by
    /// QuickLoadProfilePicture are applied at once; others load asynchronously and call
    /// OnLoadPicComplete when ready. The loop reads originalList as it is when the coroutine runs.
    /// </summary>
    private IEnumerator LoadProfilePictures() {
        yield return new WaitForFixedUpdate();

        for (int i = 0; i < originalList.Count; i++) {
            var profilePic =
                DCProfilePicManager.GetInstance().QuickLoadProfilePicture(originalList[i].id);
            if (profilePic == null) {
                DCProfilePicManager.GetInstance().LoadProfilePicture(originalList[i].id,  null, OnLoadPicComplete);

            } else {
                OnLoadPicComplete(originalList[i].id, profilePic);
            }

        }
    }

    /// <summary>
    /// True when entry i is the player's or sits directly before or after it; the bounds checks
    /// keep i+1 and i-1 inside the list.
    /// </summary>
    private bool IsAdjacentToMe(List<FriendRankData> rankList, int i) {
        bool nextToMe       = (i < (rankList.Count - 1) && rankList[i + 1].id == PPLSDK.SocialUserId);
        bool isMyRanking    = (rankList[i].id == PPLSDK.SocialUserId);
        bool previousToMe   = (i > 0 && rankList[i - 1].id == PPLSDK.SocialUserId);

        return (nextToMe || isMyRanking || previousToMe);
    }

    /// <summary>
    /// Updates only the first entry whose id matches and then stops; the grid row is looked up by
    /// that id, and a missing row or component is skipped silently.
    /// </summary>
    public void OnLoadPicComplete(string socialID, Texture tex) {

        for (int i = 0; i < originalList.Count; i++) {
            var title = originalList[i];

            // Find the title for this picture
            if (title.id == socialID) {

                // Update the texture
                title.profilePic = tex;

                // Now that we've updated the picture, proceed to update the UI as well
                GameObject go = friendsGroup.GetElementWithName(title.id);
                if (go != null) {
                    uFriendRankItemUI friendUI = go.GetComponent<uFriendRankItemUI>();
                    if (friendUI != null) {
                        friendUI.UpdateImage(title);
                    }
                }

                break;
            }
        }

    }
}
