using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// The map's messages screen (uGUI): fetches the player's messages through PPLSDK.RequestCenter,
/// lists one MessageItemUI per message, and accepts the checked ones (gifts are applied, asks are
/// answered).
/// </summary>
public class uMapMessages : uGUIScreen {

	[SerializeField] private Text messagesInfo;					// Label for messages fetched.
	[SerializeField] private Toggle checkAllToggle;				// Toggle to check all messages
	[SerializeField] private uGridGroupUtil messagesGroup;		// One row (MessageItemUI) per message

	private List<MessageItemUI> messageItems = new List<MessageItemUI>();

	protected override void Awake() {
		base.Awake();
		this.rectTransform = this.GetComponent<RectTransform>();
	}

	public override void Show() {
		base.Show();
		ClearAllMessageItems();

		messagesInfo.text = string.Empty;
		Initialize();

		AnalyticsManager.GetInstance().GetAnalytics().ViewMessages();
	}

	/// <summary>
	/// Closes the Message screen and proceeds to Adventure Map.
	/// </summary>
	public void CloseWindow() {
		uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
	}

	protected override void OnBackButtonPressed() {
		this.CloseWindow();
	}

	/// <summary>
	/// Checks or unchecks every message as <see cref="checkAllToggle"/> is.
	/// </summary>
	public void OnCheckAllClicked() {
		bool isCheckAll = checkAllToggle.isOn;

		foreach (MessageItemUI item in messageItems) {
			item.CachedItemData.isSelected = isCheckAll;
		}
		foreach (MessageItemUI item in messageItems) {
			item.SetData(item.CachedItemData);
		}
	}

	/// <summary>
	/// Processes Gift and ask request acceptance.
	/// </summary>
	public void OnAcceptMessages() {
		if (!PPLSDK.IsLoggedIn) { return; }

		List<Request> askRequests = DetermineRequests(Request.RequestActionType.Ask);
		List<Request> sendRequests = DetermineRequests(Request.RequestActionType.Send);

		if (askRequests.Count == 0 && sendRequests.Count == 0) { return; }

		if (askRequests.Count + sendRequests.Count == messageItems.Count) {
			AnalyticsManager.GetInstance().GetAnalytics().AcceptMessageAll();
		} else {
			AnalyticsManager.GetInstance().GetAnalytics().AcceptMessageSome();
		}

		ProcessSendRequests(sendRequests, () => {
			ProcessAskRequests(askRequests, RefreshDisplay);
		});
	}

	/// <summary>
	/// Updates the check all toggle. This will be called when checking a single toggle on items:
	/// it is on only when every message is checked.
	/// </summary>
	public void UpdateCheckAllToggle() {
		foreach (MessageItemUI item in messageItems) {
			if (!item.CachedItemData.isSelected) {
				checkAllToggle.isOn = false;
				return;
			}
		}
		checkAllToggle.isOn = true;
	}

	private void Initialize() {
		if (PPLSDK.IsLoggedIn) {
			messagesInfo.text = "Loading Messages...";

			PPLSDK.RequestCenter.GetMessage((List<Request> msgRequests) => {
				if (msgRequests == null || msgRequests.Count <= 0) {
					Debug.Log("No messages retrieved!");
					messagesInfo.text = "You don't have any messages.";
					UpdateMapHUDMessageCount(0);
				} else {
					ListMessages(msgRequests);
					messagesInfo.text = "You have " + msgRequests.Count + " messages.";
					UpdateMapHUDMessageCount(msgRequests.Count);
				}
			});
		} else {
			messagesInfo.text = "You are not logged in.";
		}
	}

	private void ListMessages(List<Request> msgRequests) {
		foreach (Request req in msgRequests) {
			MessageItemData msgData = new MessageItemData();
			FriendData friendData = PPLSDK.FriendStore.GetFriendDataBySocialId(req.fromSocialId);	// Request doesn't include the name; this does.

			msgData.id = req.requestId;
			msgData.name = friendData != null ? friendData.Name : string.Empty;
			msgData.request = req;

			MessageItemUI item = messagesGroup.AddElement().GetComponent<MessageItemUI>();
			messageItems.Add(item);
			item.SetData(msgData);
		}
	}

	private void UpdateMapHUDMessageCount(int totalMessages) {
		uMapHUDView mapHud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
		if (mapHud != null) {
			mapHud.UpdateMailCount(totalMessages);
		}
	}

	private void RefreshDisplay() {
		ClearAllMessageItems();
		Initialize();
	}

	private void ClearAllMessageItems() {
		messageItems.Clear();
		messagesGroup.Clear();
	}

	/// <summary>
	/// The requests of the checked messages that are of the given action type.
	/// </summary>
	private List<Request> DetermineRequests(Request.RequestActionType actionType) {
		List<Request> reqReturn = new List<Request>();
		foreach (MessageItemUI item in messageItems) {
			MessageItemData itemData = item.CachedItemData;
			if (itemData.isSelected && itemData.request.actionType == actionType) {
				reqReturn.Add(itemData.request);
			}
		}
		return reqReturn;
	}

	private void ProcessSendRequests(List<Request> sendRequests, Action onProcessComplete) {
		if (sendRequests.Count == 0) {
			onProcessComplete();
			return;
		}

		PPLSDK.RequestCenter.AcceptSendRequest(sendRequests, (bool success) => {
			if (success) {
				Debug.Log("Send Requests accepted.");
				ApplyAllSentRequestsToPlayerData(sendRequests);
			} else {
				Debug.Log("Send requests failed!");
			}
			onProcessComplete();
		});
	}

	private void ProcessAskRequests(List<Request> askRequests, Action onProcessComplete) {
		if (askRequests.Count == 0) {
			onProcessComplete();
			return;
		}

		// Need a copy of this object: AcceptAskRequest empties the list it is given.
		List<Request> copyAskRequests = new List<Request>(askRequests);
		PPLSDK.RequestCenter.AcceptAskRequest(askRequests, (bool success) => {
			if (success) {
				Debug.Log("Ask Requests accepted.");
				TrackSentRequestItems(copyAskRequests);
			} else {
				Debug.Log("Ask requests failed!");
			}
			onProcessComplete();
		});
	}

	private void ApplyAllSentRequestsToPlayerData(List<Request> sendRequests) {
		foreach (Request req in sendRequests) {
			if (req.itemType == Request.ItemType.Heart) {
				UserItemHandler.GetInstance().Controller.AddHeart(1);
			} else if (req.itemType == Request.ItemType.MapPiece) {
				PlayerProfile.GetInstance().AddOneBoughtMapPieceToGate(req.levelId);
			}
		}

		AdventureMapController.GetInstance().UpdateAllChapterGateViews();
		DCMapCanvas.GetInstance().StatusLayer.UpdateHearts();
	}

	private void TrackSentRequestItems(List<Request> askRequests) {
		bool trackHeart = false;

		foreach (Request req in askRequests) {
			if (req.itemType == Request.ItemType.Heart) {
				AnalyticsManager.GetInstance().GetAnalytics().DCViralAction(DCAnalytics.DCViralActionType.Action_307_SendHeart);
				trackHeart = true;
			} else {
				AnalyticsManager.GetInstance().GetAnalytics().DCViralAction(DCAnalytics.DCViralActionType.Action_308_SendMapPiece);
			}
		}

		if (trackHeart) {
			DCActivityFeedHelper.GetInstance().ShareHeart();
		}
	}
}
