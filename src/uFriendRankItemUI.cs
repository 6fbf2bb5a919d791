/*
 * Shows one friend row in a ranking list. SetData names the GameObject after the friend's id and
 * then switches the row to a ranked panel or an invite panel, depending on the data's display
 * type. The ranked panel fills in rank, name, score and picture, and caches the id. Both the
 * send-heart click and the once-per-day heart record read that cached id. Sending a heart goes
 * through the SDK's request center; on success it stores today's date under a key built from the
 * id and hides the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class uFriendRankItemUI : MonoBehaviour 
{
	// DATA
	[SerializeField] Text rankLabel;
	[SerializeField] Text nameLabel;
	[SerializeField] Text scoreLabel;
	[SerializeField] RawImage profilePicTexture;
	[SerializeField] Texture defaultPic;
	
	// DISPLAY MODE
	[SerializeField] FriendRankItemUI.DisplayType displayType;

	// UI
	[SerializeField] Button buttonSendHeart;
	[SerializeField] GameObject panelRanked;
	[SerializeField] GameObject panelInvite;
	[SerializeField] GameObject panelNonPlaying;

	// CACHED
	FriendRankItemUI.DisplayType currDisplayType = FriendRankItemUI.DisplayType.None;
	/// <summary>
	/// Written only by SetAsRanked, so it holds an id only after a Rank display has been applied.
	/// OnSendHeartClick and the per-day storage key both read it.
	/// </summary>
	string cachedSocialID = string.Empty;

	public void SetData(FriendRankData rankData)	
	{
		// Naming the row object after the id lets a container find it by name, which is what
		// uGridGroupUtil.GetElementWithName matches against.
		gameObject.name = rankData.id; // SocialID
		ChangeDisplayType(rankData);
	}

	/// <summary>
	/// Keeps the current texture when profilePic is null, unlike SetAsRanked, which falls back to
	/// defaultPic.
	/// </summary>
	public void UpdateImage(FriendRankData rankData)
	{
		// only proceed with the picture if there is a valid reference
		if(rankData.profilePic != null)
		{
			profilePicTexture.texture = rankData.profilePic;
		}
	}

	void SetAsRanked(FriendRankData rankData)
	{
		cachedSocialID = rankData.id;
		rankLabel.text   = rankData.rank.ToString();
		nameLabel.text   = rankData.name;
		scoreLabel.text  = rankData.score.ToString(); 
		profilePicTexture.texture = rankData.profilePic == null ? defaultPic : rankData.profilePic;

		// Detection sendHeart availability
		bool sendHeartReady = CanSendHeartToFriend();
		buttonSendHeart.gameObject.SetActive(false);
	}

	void ChangeDisplayType(FriendRankData rankData)
	{
		// Only acts when the type differs from the one last applied, so calling SetData again with
		// Rank and a new score leaves the labels as they were.
		if (currDisplayType != rankData.displayType)
		{
			// Deactivate all panels
			panelRanked.SetActive(false);
			// Both panels are hidden first so that at most one is visible after the switch; any
			// other type leaves both hidden.
			panelInvite.SetActive(false);

			switch (rankData.displayType)
			{
				case FriendRankItemUI.DisplayType.Rank:
					panelRanked.SetActive(true);
					SetAsRanked(rankData);
					break;
				case FriendRankItemUI.DisplayType.UserInvite:
					panelInvite.SetActive(true);
					break;
			}

			// Stores the applied type so the next call can compare against it.
			currDisplayType = rankData.displayType;
		}
	}

	// Methods for Button action'
	public void OnSendHeartClick()
	{
		// Without a logged-in session the click does nothing.
		if(!PPLSDK.IsLoggedIn)
			return;
		
		string[] receiverIDs = new string[]{cachedSocialID};
		// The callback receives the SDK's success flag. On success it records today's date for
		// this friend, hides the button and tells the activity feed a heart was shared; on failure
		// it only logs.
		PPLSDK.RequestCenter.SendToFriend(Request.ItemType.Heart, (bool success)=>{
			if(success)
			{
				Debug.Log("Send Heart success!");
				TrackSingleHeartPerDay();
				buttonSendHeart.gameObject.SetActive(false);		
				DCActivityFeedHelper.GetInstance().ShareHeart(); // notify the activity post that you shared a heart
			}else{
				Debug.Log("Send Heart failed!");
			}
		}, 0, receiverIDs);
	}
	
	public void OnInviteFriendsClick()
	{        
		if (!PPLSDK.IsLoggedIn)
		{
			Debug.Log("You are not logged in!");
			return;
		}
		
		string msg = "Come and join me in playing Bubble Cubes!";
		string title = "Bubble Cubes Invite";
		
		Debug.Log("Initiating Invite request to all!");
		// The callback only logs whether the invite was sent or cancelled; no UI state changes
		// here.
		PPLSDK.SocialHelper.Invite(msg, null, (bool success, string requestID, string[] friendIDs)=>
		{
			if (success)
				Debug.Log("INVITE SENT!");
			else
				Debug.Log("INVITE CANCELLED!");
		}, title);
	}

	// Backend Methods
	void TrackSingleHeartPerDay()
	{
		// CanSendHeartToFriend must build the key the same way, because both read and write one
		// stored value per friend id.
		string container = "SINGLEHEART_" + cachedSocialID;
		// The date is stored as a culture-formatted string and compared later by plain string
		// equality.
		string newValue = DateTime.Today.ToString();
		PersistentStorage.SetString (container, newValue);
	}

	/// <summary>
	/// Returns true when nothing is stored or when the stored string differs from today's. Any
	/// other date, earlier or later, counts as a new day; only an exact match with today returns
	/// false.
	/// </summary>
	bool CanSendHeartToFriend()
	{
		string container = "SINGLEHEART_" + cachedSocialID;
		string sentDate = PersistentStorage.GetString (container);

		if (sentDate == null || sentDate == string.Empty) // Not yet Sent
			return true;

		if (sentDate != DateTime.Today.ToString()) // Next day, new Date
			return true;

		return false; // Already sent Today
	}
}
