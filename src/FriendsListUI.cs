/*
 * Switches the friends panel between logged-in, logged-out and connecting states and loads the
 * leaderboard for a level. Initialize sets the panel alphas from the login state and parks the
 * list off-camera. LoadUserFriends picks the level's score list, starts the controller's init
 * routine, then polls profile pictures every REFRESH_PIC_DELAY seconds until each ranked entry has
 * one. The invite handler opens the social invite dialog and only logs the outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendsListUI : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds passed to Invoke.
    /// </summary>
    private const int REFRESH_PIC_DELAY = 1;

    #region Inspector variables

    [SerializeField]
    private UIPanel panelLoggedIn;

    [SerializeField]
    private UIPanel panelLoggedOut;

    [SerializeField]
    private UIPanel panelConnecting;

    [SerializeField]
    private Animation animConnect;

    [SerializeField]
    private int minItemsDisplayed = 3;

    [SerializeField]
    private FriendListController friendListController;
	
    [SerializeField]
    private LoggedOutUI loggedOutUI;
    #endregion

    [SerializeField]
    private bool isOnAdventureMap;
    
    // friend invite-related
    private static Action<bool, string, string[]> onInviteFriendCallback;
    
    #region MonoBehaviour methods
    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }
    #endregion

    #region Button RPCs
    public void OnFBConnectClick()
    {
    }
	
	/// <summary>
	/// Calls the Social Helper to display native invite popup and send invitations
	/// </summary>
	public void OnInviteFriendsClick()
	{
        if (!PPLSDK.IsLoggedIn)
        {
            return;
        }

		string inviteMessage = "Join me in playing Bubble Cubes!";
		string inviteTitle = "Play Bubble Cubes!";
		
		Debug.Log("Initiating Invite request to all!");

		PPLSDK.SocialHelper.Invite(inviteMessage, null, delegate(bool success, string requestID, string[] friendIDs)
		{
			if (success)
			{
				Debug.Log("SENT!");
			}
			else
			{
				Debug.Log("CANCELLED!");
			}
		}, inviteTitle);
	    
	}
    #endregion

    #region Public methods
    public void Initialize()
    {
        if (panelConnecting != null)
        {
            animConnect.Stop();
        }
		if (this.panelConnecting != null)
		{
        	panelConnecting.alpha = 0;
		}

        if (PPLSDK.IsLoggedIn)
        {
            panelLoggedIn.alpha = 1;
            panelLoggedOut.alpha = 0;
        }
        else
        {
			// When logged out, the logged-out panel shows only on the adventure map; elsewhere
			// both panels stay hidden.
			if (isOnAdventureMap)
			{
				panelLoggedOut.alpha = 1;
				panelLoggedIn.alpha = 0;
			}
			else
			{
				panelLoggedOut.alpha = 0;
				panelLoggedIn.alpha = 0;
			}
			
			loggedOutUI.Initialize();
        }

        friendListController.PlaceOutsideOfCamera();
    }

    public void LoadUserFriends(int selectedLevel)
    {
        if (!PPLSDK.IsLoggedIn)
        {
            return;
        }

        // Levels are 1-based and the score list is 0-based, e.g. level 3 reads friendScoreList[2].
        int index = selectedLevel - 1;
        
        FriendScoreList friendScoreList = PPLSDK.FriendStore.GetFriendScoreList();
        // With no score list, nothing is loaded and no picture polling starts.
        if (friendScoreList == null || friendScoreList.Count <= 0)
        {
            return;
        }

        FriendScoreLevel friendScoreLevel = friendScoreList[index];
        List<FriendScore> friendScoreListOnLevel = friendScoreLevel.FriendScoreList;

        friendListController.StartInitRoutine(friendScoreListOnLevel);

        Invoke("RefreshProfilePicLoop", REFRESH_PIC_DELAY);
    }

    private void RefreshProfilePicLoop()
    {
        bool hasProfileNeedRefresh = false;

        List<FriendRankData> frList = friendListController.GetFriendRankData();
        foreach (FriendRankData frd in frList)
        {
            // Each pass replaces every entry's picture with what UserProfilePicManager returns for
            // "<id>.jpg", including entries that already had one.
            frd.profilePic = UserProfilePicManager.LoadPicture(frd.id + ".jpg");

            // Ranked entries still missing a picture trigger another pass; all other entries,
            // including the invite row, are pushed to the controller.
            if(frd.profilePic == null
                && (frd.displayType == FriendRankItemUI.DisplayType.Rank))
            {
                // Retry later
                hasProfileNeedRefresh = true;
            }
            else
            {
                friendListController.UpdateData(frd);
            }
        }

        // Repeats once per delay until a full pass finds no ranked entry without a picture.
        if( hasProfileNeedRefresh )
            Invoke("RefreshProfilePicLoop", REFRESH_PIC_DELAY);
    }
	
	
    public void ResetListPosition()
    {
        friendListController.ResetListPosition();
    }
    #endregion
}
