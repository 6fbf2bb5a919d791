using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Handles flow for the Map Messages section.
/// </summary>
public class MapMessages : DCUIComponent {

	[SerializeField] private UILabel messagesInfo;						// Label for messages fetched.
	[SerializeField] private UIToggle checkAllToggle;					// Toggle to check all messages
	[SerializeField] private MessageListController msgListController;	// Message Item List controller
	[SerializeField] private TweenCreatorBundle tweenBundle;			// Tween bundle
	
	private bool isInputEnabled;
	
	private bool checkAll;	// If true, all message items have been checked.
	
	protected override void Awake()
	{
		base.Awake(); // Panel setup
	}
	
	private void OnDestroy()
	{
		messagesInfo = null;
		tweenBundle.StopAllSequences();
		tweenBundle = null;
	}
	
	public override void Show()
	{
		base.Show();
		ClearAllMessageItems();
		
		messagesInfo.text = string.Empty;
		
		isInputEnabled = false;
		tweenBundle.GetSequence("SHOW").BeginSequence(()=>
		{
			Initialize();
		});
		
		AnalyticsManager.GetInstance().GetAnalytics().ViewMessages();
	}
	
	/// <summary>
	/// Closes the Message screen and proceeds to Adventure Map.
	/// </summary>
	public void OnCloseClick()
	{
		tweenBundle.GetSequence("HIDE").BeginSequence(()=>{
			DCUIManager.Instance.Show("MapHUD");
		});
	}

	/// <summary>
	/// Handles the on check all click.
	/// This is called when <see cref="checkAllToggle"/> is clicked.
	/// </summary>
	public void OnCheckAllClicked()
	{
		bool isCheckAll = checkAllToggle.value;
		checkAll = isCheckAll; // assign to flag
		
		List<MessageItemData> dataList = msgListController.GetMessageItemData();
		foreach(MessageItemData itemData in dataList)
		{
			itemData.isSelected = isCheckAll;
			msgListController.UpdateData(itemData);
		}
	}

	/// <summary>
	/// Processes Gift and ask request acceptance.
	/// </summary>
	public void OnAcceptMessages()
	{
		if(!PPLSDK.IsLoggedIn)
		{ return; }
		
		if(checkAll)
		{
			AnalyticsManager.GetInstance().GetAnalytics().AcceptMessageAll();
		}
		else
		{
			AnalyticsManager.GetInstance().GetAnalytics().AcceptMessageSome();
		}
		
		// Check all items which has been checked
		List<MessageItemData> dataList = msgListController.GetMessageItemData();
		List<Request> askRequests = DetermineAskRequestsFromData(dataList);
		List<Request> sendRequest = DetermineSendRequestsFromData(dataList);
			
		if(askRequests.Count == 0 && sendRequest.Count == 0)
		{ return; }
		
		int totalCountRequest = askRequests.Count + sendRequest.Count;
		if(totalCountRequest == dataList.Count)
		{
			AnalyticsManager.GetInstance().GetAnalytics().AcceptMessageAll();
		}
		else
		{	
			AnalyticsManager.GetInstance().GetAnalytics().AcceptMessageSome();
		}
		
		ProcessSendRequests(sendRequest, ()=>{
			ProcessAskRequests(askRequests, RefreshDisplay);
		});
	}
	
	/// <summary>
	/// Initializes this instance.
	/// </summary>
	private void Initialize()
	{
		if(PPLSDK.IsLoggedIn)
		{
			messagesInfo.text = "Loading Messages...";
			isInputEnabled = false;
			
			PPLSDK.RequestCenter.GetMessage((List<Request> msgRequests)=>{
				isInputEnabled = true;
				if(msgRequests == null || msgRequests.Count <= 0)
				{
					Debug.Log("No messages retrieved!");
					messagesInfo.text = "You don't have any messages.";
					UpdateMapHUDMessageCount(0);
				}
				else
				{
					msgListController.ParseInitialData(msgRequests);
					messagesInfo.text = "You have " + msgRequests.Count + " messages.";
					UpdateMapHUDMessageCount(msgRequests.Count);
					AnalyticsManager.GetInstance().GetAnalytics().ViewMessages();
				}
			});
		}
		else
		{
			messagesInfo.text = "You are not logged in.";
		}
	}
	
	private void UpdateMapHUDMessageCount(int totalMessages)
	{
		MapHud mapHud = DCUIManager.Instance.GetUIComponent("MapHUD") as MapHud;
		if(mapHud != null)
		{
			mapHud.UpdateMailCount(totalMessages);
		}
	}
	
	private void RefreshDisplay()
	{
		Debug.Log("Refreshing display!");
		List<MessageItemData> dataList = msgListController.GetMessageItemData();
		dataList.Clear();
		msgListController.RefreshView(-1);
		
		Initialize();
	}
	
	private void ClearAllMessageItems()
	{
		List<MessageItemData> dataList = msgListController.GetMessageItemData();
		if(dataList != null)
		{
			dataList.Clear();
			msgListController.RefreshView(-1);
		}
	}
	
	/// <summary>
	/// Updates the check all toggle. This will be called when checking a single toggle on items.
	/// This will iterate through all the data and determine if all the items are checked.
	/// </summary>
	public void UpdateCheckAllToggle()
	{
		List<MessageItemData> dataList = msgListController.GetMessageItemData();
		foreach(MessageItemData itemData in dataList)
		{
			bool isItemChecked = itemData.isSelected;
			if(!isItemChecked)
			{
				checkAllToggle.value = false;
				return;
			}
		}
		checkAllToggle.value = true; // assumed all items are checked if this line is reached.
	}
	
	/// <summary>
	/// Determines the ask requests from data list.
	/// This will check if <see cref="MessageItemData.isSelected"/> is true.
	/// </summary>
	/// <returns>The ask requests from data list.</returns>
	/// <param name="dataList">Data list.</param>
	private List<Request> DetermineAskRequestsFromData(List<MessageItemData> dataList)
	{
		List<Request> reqReturn = new List<Request>();
		foreach(MessageItemData itemData in dataList)
		{
			if(itemData.isSelected && itemData.request.actionType == Request.RequestActionType.Ask)
			{
				reqReturn.Add(itemData.request);
			}
		}
		
		return reqReturn;
	}
	
	/// <summary>
	/// Determines the send requests from data list.
	/// This will check if <see cref="MessageItemData.isSelected"/> is true.
	/// </summary>
	/// <returns>The send requests from data list.</returns>
	/// <param name="dataList">Data list.</param>
	private List<Request> DetermineSendRequestsFromData(List<MessageItemData> dataList)
	{
		List<Request> reqReturn = new List<Request>();
		foreach(MessageItemData itemData in dataList)
		{
			if(itemData.isSelected && itemData.request.actionType == Request.RequestActionType.Send)
			{
				reqReturn.Add(itemData.request);
			}
		}
		
		return reqReturn;
	}

	private void ProcessSendRequests(List<Request> sendRequests, Action onProcessComplete)
	{
		if(sendRequests.Count == 0 || sendRequests == null)
		{
			if(onProcessComplete != null)
			{ onProcessComplete(); }
			return;
		}
		
		PPLSDK.RequestCenter.AcceptSendRequest(sendRequests, (bool success)=>{
			if(success)
			{
				Debug.Log ("Send Requests accepted.");
				ApplyAllSentRequestsToPlayerData(sendRequests);
			}
			else
			{
				Debug.Log ("Send requests failed!");
			}
			
			if(onProcessComplete != null)
			{ onProcessComplete(); }
		});
	}
	
	private void ProcessAskRequests(List<Request> askRequests, Action onProcessComplete)
	{
		if(askRequests.Count == 0 || askRequests == null)
		{
			if(onProcessComplete != null)
			{ onProcessComplete(); }
			return;
		}
		
		// Need a copy of this object. Will execute later on when requests have been accepted and sent!
		List<Request> copyAskRequests = new List<Request>(askRequests);
		PPLSDK.RequestCenter.AcceptAskRequest(askRequests, (bool success)=>{
			if(success)
			{
				Debug.Log ("Ask Requests accepted.");
				TrackSentRequestItems(copyAskRequests);
			}
			else
			{
				Debug.Log ("Ask requests failed!");
			}
			
			if(onProcessComplete != null)
			{ onProcessComplete(); }
		});
	}
	
	private void ApplyAllSentRequestsToPlayerData(List<Request> sendRequests)
	{
		foreach(Request req in sendRequests)
		{
			if(req.itemType == Request.ItemType.Heart)
			{
	            UserItemHandler.GetInstance().Controller.AddHeart(1);
			}	
			else if(req.itemType == Request.ItemType.MapPiece)
			{
				PlayerProfile.GetInstance().AddOneBoughtMapPieceToGate(req.levelId);
			}
		}
		
		AdventureMapController.GetInstance().UpdateAllChapterGateViews();
		MapHud mapHud = DCUIManager.Instance.GetUIComponent("MapHUD") as MapHud;
		if(mapHud != null)
		{
			mapHud.UpdateHearts();
		}
	}
	
	private void TrackSentRequestItems(List<Request> askRequests)
	{
		bool trackHeart = false;
		bool trackMapPack = false;
		
		foreach(Request req in askRequests)
		{
			if(req.itemType == Request.ItemType.Heart)
			{
				AnalyticsManager.GetInstance().GetAnalytics().DCViralAction(DCAnalytics.DCViralActionType.Action_307_SendHeart);
				trackHeart = true;
			}
			else
			{
				AnalyticsManager.GetInstance().GetAnalytics().DCViralAction(DCAnalytics.DCViralActionType.Action_308_SendMapPiece);
				trackMapPack = true;
			}
		}
		
		
		if(trackHeart)
		{
			DCActivityFeedHelper.GetInstance().ShareHeart();
		}
	}
	
	private void TrackMapRequestPerDay(Request req)
	{
		string key = "SINGLEMAP_" + req.fromSocialId;
		string today = DateTime.Today.ToString();
		PersistentStorage.SetString(key, today);
	}
}
