/*
 * Test screen whose buttons call the PPLSDK login, friends, heart and map-piece request, feed and
 * invite features, plus buttons that open map and result screens directly. Most social handlers
 * first check the login state and return with a message when it does not fit. Their results arrive
 * later through callbacks, which write to the same on-screen label. Log overwrites that label, so
 * only the latest message is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FBTestScreenUI : DCUIComponent
{
	[SerializeField] private UILabel logConsoleLabel;
	[SerializeField] private MapMessages mapMessages;

	[SerializeField] private MapBriefingScreen levelScreen;
	[SerializeField] private WinResultUI winResult;
	[SerializeField] private LoseResultUI loseResult;
	[SerializeField] private MapHud hud;
	[SerializeField] private MapOptions options;

	public void OnLoginClick()
	{
		if(PPLSDK.IsLoggedIn)
		{
			Log("You are already logged in!");
			return;
		}

		// The friend progress handler is initialized only on a successful login, matching the
		// start-up path that does so for players already logged in.
		PPLSDK.Login(delegate(bool success)
		             {
						if(success)
						{
							Log("FB Login Success!");
							FriendProgressHandler.GetInstance().Initialize();

						}
						else
						{
							Log("FB Login Failed!");
						}
					});
	}

	public void OnLogoutClick()
	{
		if(!PPLSDK.IsLoggedIn)
		{
			Log("You are already logged out!");
			return;
		}

		PPLSDK.Logout();
	}
	
	public void OnGetFriendsClick()
	{
		if(!PPLSDK.IsLoggedIn)
		{
			Log("You are not logged in!");
			return;
		}

		// Builds one string with the friend count on the first line and each friend's name on its
		// own line, so two friends give three lines.
		PPLSDK.SocialHelper.GetFriends(delegate(bool success, FriendDataList friendsList)
		            {	
						if(success)
						{						
							int count = friendsList.Count;
							string logString = string.Empty;
							logString = "Friend Count: " + count;

							for(int i=0; i<count ; i++)
							{
								FriendData friendData = friendsList[i];
								logString = logString + "\n"+friendData.Name;
							}

							Log(logString);

						}
						else
						{
							Log("Get Invitable Friends failed.");
						}
					});
	}

	public void OnAskHeartsClick()
	{	
		if(!PPLSDK.IsLoggedIn)
		{
			Log("You are not logged in!");
			return;
		}

		PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.Heart, delegate(bool success)
		                  {
							if(success)
							{
								Log("Ask Heart Success!");
							}
							else
							{
								Log("Ask Heart Failed!");
							}
						}, 0);
	}

	public void OnSendHeartsClick()
	{
		if(!PPLSDK.IsLoggedIn)
		{
			Log("You are not logged in!");
			return;
		}

		PPLSDK.RequestCenter.SendToFriend(Request.ItemType.Heart, delegate(bool success)
		                               {
											if(success)
											{
												Log("Send Heart Success!");
											}
											else
											{
												Log("Send Heart Failed!");
											}
										}, 0, null, null, null);
	}

	public void OnGetMessagesClick()
	{
		mapMessages.Show();
	}

	/// <summary>
	/// Root of the story URLs used in feed posts, rebuilt from the SDK host name on every read.
	/// </summary>
	static string baseUrl
	{
		get
		{
			return PPLSDK.HostName + "/open_graph/stories/bubblecubes/";

		}
	}
	
	public void OnPostFeedClick()
	{
		if(!PPLSDK.IsLoggedIn)
		{
			Log("You are not logged in!");
			return;
		}
		Log("Started posting feed!");

		string requestType = "bubblecubes:share";

		Dictionary<string, string> optionalObjectsToPost = new Dictionary<string, string>();

		// Sends a single heart object URL along with the share request type.
		optionalObjectsToPost.Add("heart", baseUrl + "share_a_heart?PlayerName=XXXXXXXX");

		PPLSDK.SocialHelper.PostActivityFeed(requestType, optionalObjectsToPost);

	}

	public void OnInviteFriendsClick()
	{	
		if(!PPLSDK.IsLoggedIn)
		{
			Log("You are not logged in!");
			return;
		}

		string message = "Sample invite message!";
		string title = "Invite title.";

		// Send Invite to all friends
		Debug.Log("Initiating Invite request to all!");
		// The null argument and the callback both come before the title. The callback logs only to
		// the debug console, not to the on-screen label.
		PPLSDK.SocialHelper.Invite(message, null, delegate (bool success, string requestID, string[] friendIDs)
			{
				if (success) {
					Debug.Log("INVITE SENT!");
				} else {
					Debug.Log("INVITE CANCELLED!");
				}
			}, title);
	}

	/// <summary>
	/// Replaces the label text rather than appending, so each call discards the previous message.
	/// </summary>
	void Log(string content)
	{
		logConsoleLabel.text = content;
	}

	/// <summary>
	/// Same flow as the heart request, but asks for a map piece item.
	/// </summary>
	public void AskFromFriends()
	{
		if(!PPLSDK.IsLoggedIn)
		{
			Log("You are not logged in!");
			return;
		}

		PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.MapPiece, delegate(bool success)
		                                {
											if(success)
											{
												Log("Map Piece Success!");
											}
											else
											{
												Log("Map Piece Failed!");
											}
										}, 0);
	}

	private void AskFromFriendCallBack(bool successful){
		if(successful){
			Log ("Map piece request sent successfully, dre!");
		}
		else {
			Log ("Map piece request failed, dre!");
		}
	}

	#region ScreenTests
	public void OnShowLevelScreenClick()
	{
		levelScreen.Show();
	}

	public void OnShowWinScreenClick()
	{
		// Selects level 1 and activates the screen's object before calling Show.
		PlayerProfile.GetInstance().SelectedLevel = 1;

		winResult.gameObject.SetActive(true);
		winResult.Show();
	}

	public void OnShowLoseScreenClick()
	{
		PlayerProfile.GetInstance().SelectedLevel = 1;

		loseResult.gameObject.SetActive(true);
		loseResult.Show();
	}

	public void OnShowOptionsScreenClick()
	{
		options.Show();
	}

	public void OnShowHUDClick()
	{
		hud.Show();
	}

	public void OnTestCodeClick()
	{
		string dateTime = DateTime.Today.ToString();
		DateTime date = DateTime.Parse(dateTime);
	}
	#endregion ScreenTests

}
