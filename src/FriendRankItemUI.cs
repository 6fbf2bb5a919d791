/*
 * Renders one leaderboard row, switching between a ranked panel and an invite panel according to
 * the data's displayType. Ranked rows get their rank, name, score and picture filled in. Heart
 * sending is limited to one per friend per calendar day by storing today's date under a key built
 * from the cached social id. The invite handler opens the social invite dialog and only logs the
 * result.
 */
using System;
using UnityEngine;

public class FriendRankItemUI : ContinuousListItemAbstract<FriendRankData>
{
    /// <summary>
    /// SetData and ChangeDisplayType handle only Rank and UserInvite; a NonPlayingFriend row turns
    /// both of those panels off and activates nothing.
    /// </summary>
    public enum DisplayType
    {
        Rank = 0,
        UserInvite = 1,
        NonPlayingFriend = 2,

        None = 3
    }


    #region Inspector Attributes

    [SerializeField]
    private UILabel rankLabel;

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel scoreLabel;

    [SerializeField]
    private UITexture profilePicTexture;

    [SerializeField]
    private Texture defaultPic;

    [SerializeField]
    private DisplayType displayType;

    [SerializeField]
    private UIButton buttonSendHeart;

    [SerializeField]
    private GameObject panelRanked;

    [SerializeField]
    private GameObject panelInvite;

    [SerializeField]
    private GameObject panelNonPlaying;
    #endregion
	
    #region Private variables
    /// <summary>
    /// Starts at None, so the first SetData always runs the panel switch.
    /// </summary>
    private DisplayType currDisplayType = DisplayType.None;

    /// <summary>
    /// Set only for ranked rows; it supplies both the heart storage key and the heart recipient.
    /// </summary>
    private string cachedSocialID = string.Empty;
	
	private static Action<bool, string, string[]> onInviteFriendCallback;
    #endregion

    #region Override methods

    public override void SetData(FriendRankData rankData)
    {
        // The panel is switched before content is filled, so a row reused for a different display
        // type shows the right panel.
        ChangeDisplayType(rankData);

        switch (rankData.displayType)
        {
            case DisplayType.Rank:
                SetAsRanked(rankData);
                break;
            case DisplayType.UserInvite:
                break;
        }
    }

    #endregion

    #region Local methods
    private void SetAsRanked(FriendRankData rankData)
    {
        cachedSocialID = rankData.id;
        rankLabel.text = rankData.rank.ToString();
        nameLabel.text = rankData.name;
        scoreLabel.text = rankData.score.ToString();
	    // Falls back to defaultPic while the friend's picture has not loaded.
	    profilePicTexture.mainTexture =  (rankData.profilePic == null)? defaultPic : rankData.profilePic;

        bool validSocial = CanSendHeartToFriend();
 
        if (buttonSendHeart == null)
        {
            return;
        }
  
        // Whenever the button is assigned, a ranked row always leaves it hidden.
        buttonSendHeart.gameObject.SetActive(false);
    }

    private void ChangeDisplayType(FriendRankData rankData)
    {
        if (currDisplayType != rankData.displayType)
        {
            panelRanked.SetActive(false);
            panelInvite.SetActive(false);

            switch (rankData.displayType)
            {
                case DisplayType.Rank:
                    panelRanked.SetActive(true);
                    break;
                case DisplayType.UserInvite:
                    panelInvite.SetActive(true);
                    break;
            }
            currDisplayType = rankData.displayType;
        }
    }

    private void TrackSingleHeartPerDay()
    {
        string key = "SINGLEHEART_" + this.cachedSocialID;
        // DateTime.Today.ToString() uses the current culture format, and CanSendHeartToFriend
        // compares against the same format, so a stored value matches only on the same day.
        string value = DateTime.Today.ToString();
        PersistentStorage.SetString(key, value);
    }

    private bool CanSendHeartToFriend()
    {
        string key = "SINGLEHEART_" + this.cachedSocialID;
        string retrieved = PersistentStorage.GetString(key);

        // No stored date means no heart has been recorded for this friend, so sending is allowed.
        if(retrieved == null || retrieved == string.Empty) {
            return true;
        }

        if(retrieved != DateTime.Today.ToString()) {
            return true;
        }

        return false;
    }

    #endregion

    #region Public callback methods
    public void OnSendHeartClick()
    {
        if (!PPLSDK.IsLoggedIn)
        {
            return;
        }

        string[] IDs = { cachedSocialID };
        // On success the date is recorded, the button is hidden and a heart share is posted to the
        // activity feed; on failure only a log line is written.
        PPLSDK.RequestCenter.SendToFriend(Request.ItemType.Heart, delegate(bool success)
        {
            if (success)
            {
                Debug.Log("Send Heart success!");

                // disable heart
                this.TrackSingleHeartPerDay();
                this.buttonSendHeart.gameObject.SetActive(false);
                DCActivityFeedHelper.GetInstance().ShareHeart();
            }
            else
            {
                Debug.Log("Send Heart failed!");
            }
        }, 0, IDs);
    }
    #endregion
	
	#region Invite
	public void OnInviteFriendsClick()
	{
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("You are not logged in!");
            return;
        }
		
		string inviteMessage = "Come and join me in playing Bubble Cubes!";
		string inviteTitle = "Bubble Cubes Invite";
		
		Debug.Log("Initiating Invite request to all!");

		PPLSDK.SocialHelper.Invite(inviteMessage, null, delegate(bool success, string requestID, string[] friendIDs)
		{
			if (success)
			{
				Debug.Log("INVITE SENT!");
			}
			else
			{
				Debug.Log("INVITE CANCELLED!");
			}
		}, inviteTitle);
	}
	
	#endregion Invite
}
