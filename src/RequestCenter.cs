/*
 * Exchanges gift and help requests between friends through a social helper and the backend's
 * message endpoint. Outgoing sends and asks go first through the social helper, whose callback
 * returns a request id and the friend ids reached. post then records one message per friend on the
 * backend and, only on success, deletes acknowledged requests on the social side. Incoming
 * messages are fetched and collapsed so each sender, level and type appears once, with the rest
 * kept as duplicate ids. Those ids are acknowledged when the request is accepted.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using JsonFx.Json;
using System;

public class RequestCenter
{
	public RequestCenter(ISocialHelper socialHelper, IBackendHandler backendHandler)
	{
		this.socialHelper = socialHelper;
		this.backendHandler = backendHandler;
	}

	private ISocialHelper socialHelper;
	private IBackendHandler backendHandler;

    internal class PostRequestData : IJsonSerializable
    {
		public List<PostRequest> requests = new List<PostRequest>();
		public List<string> acknowledgements = new List<string>();

        public PostRequestData() { }

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
    }

    internal class PostRequest
    {
        public string fbRequestID;
		public string to;
		public string type;
        public int levelID;
		public string extra;
    }

    internal class GetRequestData
	{
		public GetRequest[] messages;
	}

    internal class GetRequest
	{
		public string fbRequestID;
		public string from;
		public string type;
		public int levelID;
		public string extra;
	}
	
	private List<Request> messageDataList;
	private Action<bool> acceptSendRequestCallback;
	private List<Request> requestList;

	/// <summary>
	/// A failed request yields an empty list rather than null; success parses the reply and groups
	/// it through convertGetRequestDataToReqestList.
	/// </summary>
	public void GetMessage(Action<List<Request>> callback)
	{
		string url = BackendURL.Messages;
		
		backendHandler.MakeBackendRequest(url, new BackendCallback(result =>
 {
 if (!result.Success)
 {
 callback(new List<Request>());
 return;
		}
        GetRequestData rd = JsonReader.Deserialize<GetRequestData>(result.Body);
		List<Request> reqList = convertGetRequestDataToReqestList(rd);
		callback (reqList);
 } ));
	}
	
	/// <summary>
	/// Reports 0 when the request fails or the reply lacks messageCount; the stored value must
	/// unbox as an int.
	/// </summary>
	public void GetMessageCount(Action<int> callback)
	{
		string url = BackendURL.MessageCount;
		
		backendHandler.MakeBackendRequest(url, new BackendCallback(result =>
 {
 if (!result.Success)
 {
 callback(0);
 return;
		}
		var dict = JsonReader.Deserialize(result.Body) as IDictionary;
		if (dict.Contains("messageCount"))
			callback((int)dict["messageCount"]);
		else
			callback(0);
 } ));
	}
	
	/// <summary>
	/// Only Send-type requests are acknowledged, each along with its duplicate ids, and no new
	/// messages are posted. With none present, the callback gets false and no call is made.
	/// </summary>
	public void AcceptSendRequest(List<Request> requestList, Action<bool> callback)
	{
		if (requestList.Count(m=>m.actionType == Request.RequestActionType.Send) == 0) {
			callback(false);
			return;
		}

		var request = new PostRequestData();
		foreach (var req in requestList.Where(m => m.actionType == Request.RequestActionType.Send))
 {
			request.acknowledgements.Add(req.requestId);
			request.acknowledgements.AddRange(req.duplcatedRequestIds);
		}
		
		post(request, new BackendCallback(result => callback(result.Success)));
	}

	/// <summary>
	/// Handles the first Ask by batching every Ask for the same item and level into one send to all
	/// their senders. It removes those from the caller's list and recurses on what is left.
	/// Per-batch success is ignored. The final call gets true once the list is empty, but false if
	/// only non-Ask entries remain. For example, asks for item X level 5 from A and B plus item Y
	/// level 7 from C take two sends, then true.
	/// </summary>
	public void AcceptAskRequest(List<Request> requestList, Action<bool> callback)
	{
		Request reqAccepted = requestList.Find(m=>m.actionType == Request.RequestActionType.Ask);
		
		if (reqAccepted == null) {
			callback(false);
			return;
		}
		
		List<Request> sameRequest = requestList.FindAll(m => m.actionType == Request.RequestActionType.Ask 
 && m.itemType == reqAccepted.itemType && m.levelId == reqAccepted.levelId);
		requestList.RemoveAll(m => sameRequest.Contains(m));
		List<string> relatedRequests = new List<string>();
		List<string> friendIds = new List<string>();
		
		foreach (Request req in sameRequest) {
			relatedRequests.Add(req.requestId);
			relatedRequests.AddRange(req.duplcatedRequestIds);
			friendIds.Add(req.fromSocialId);
		}
		
		SendToFriend(reqAccepted.itemType, (success)=> {
			if (requestList.Count > 0) {
				AcceptAskRequest(requestList, callback);
			}
			else {
				callback(true);
			}
		}, reqAccepted.levelId, friendIds.ToArray(), relatedRequests.ToArray());
	}

	/// <summary>
	/// Recipients written to the backend come from the social helper's returned ids, not from
	/// friendIds. Each message id is the social request id plus an underscore plus the friend id,
	/// and relatedRequestId becomes the acknowledgement list.
	/// </summary>
	public void SendToFriend(Request.ItemType itemType, Action<bool> callback, int levelId = 0, string[] friendIds = null, string[] relatedRequestId = null, string extra = null)
	{
		string message = "Send you a help";
		Request.RequestActionType actionType = Request.RequestActionType.Send;
		
		var itemID = PPLSDKConfig.inst.GetItemIdByKey(itemType.ToString());
		socialHelper.SendItem(message, itemID, friendIds, (success, requestId, fids)=>
 {
 if (success)
 {
 var rd = new PostRequestData();
 foreach (string friendId in fids)
 {
 var request = new PostRequest();
 request.fbRequestID = requestId + "_" + friendId;
 request.to = friendId;
 request.levelID = levelId;
 request.type = Request.GetRequestString(actionType, itemType);
 request.extra = extra;
 rd.requests.Add(request);
 }
 
 if (relatedRequestId != null) {
 rd.acknowledgements = relatedRequestId.ToList();
 }
 
 post(rd, new BackendCallback(result=> {
 if (callback != null)
 callback(result.Success);
 }));
 }
 else if (callback != null) {
 callback(false);
 }
 } , string.Empty);
	}
	/// <summary>
	/// Each friend id returned by the social helper must be a key of friendsWithLevels, since its
	/// level is looked up per message.
	/// </summary>
	public void SendMoreMoveToFriend(Dictionary<string,int> friendsWithLevels, Action<bool> callback)
	{
		string message = "Send you a help";
		Request.RequestActionType actionType = Request.RequestActionType.Send;
		
		var itemID = PPLSDKConfig.inst.GetItemIdByKey(Request.ItemType.MoreMove.ToString());
		socialHelper.SendItem(message, itemID, friendsWithLevels.Keys.ToArray(),
 (success, requestId, fids)=>
		{
			if (success)
			{
				var rd = new PostRequestData();
				foreach (string friendId in fids)
 {
					var request = new PostRequest();
					request.fbRequestID = requestId + "_" + friendId;
					request.to = friendId;
					request.levelID = friendsWithLevels[friendId];
					request.type = Request.GetRequestString(actionType, Request.ItemType.MoreMove);
					rd.requests.Add(request);
				}
				
				post(rd, new BackendCallback(result=> {
					if (callback != null)
						callback(result.Success);
				}));
			}
			else if (callback != null) {
				callback(false);
			}
 } , string.Empty);
	}
	public void AskFromFriend(Request.ItemType itemType, Action<bool> callback, int levelId = 0)
	{
		string message = "Help needed";
		Request.RequestActionType actionType = Request.RequestActionType.Ask;
		
		var itemID = PPLSDKConfig.inst.GetItemIdByKey(itemType.ToString());
		
		// No recipients are passed in; the message list is built from whichever friends the social
		// helper reports, with no acknowledgements.
		socialHelper.AskItem(message, itemID, (success, requestId, fids)=>
 {
 if (success)
 {
 var rd = new PostRequestData();
 foreach (string friendId in fids)
 {
 var request = new PostRequest();
 request.fbRequestID = requestId + "_" + friendId;
 request.to = friendId;
 request.levelID = levelId;
 request.type = Request.GetRequestString(actionType, itemType);
 rd.requests.Add(request);
 }
 
 post(rd, new BackendCallback(result=> {
 if (callback != null)
 callback(result.Success);
 }));
 }
 else if (callback != null) {
 callback(false);
 }
 } , string.Empty);
	}
	
	private void post(PostRequestData data, BackendCallback callback)
	{
		string url = BackendURL.Messages;
		
		// Acknowledged request ids are deleted on the social side only after the backend accepts
		// the post; the callback always runs with the raw result.
		backendHandler.MakeBackendRequest(url, new BackendCallback(result => {
			if (result.Success)
				foreach(string s in data.acknowledgements)
 socialHelper.DeleteRequest(s);
			callback(result);
		}), data, IWWW2_HttpMethod.POST);
	}
	
	private List<Request> convertGetRequestDataToReqestList(GetRequestData requestData)
	{
		var reqList = new List<Request>();
		// Messages with the same sender, level and type collapse to the first one. For example, m1
		// and m2 from A for level 4 plus m3 from B give two requests: m1 lists m2 as a duplicate,
		// and m3 lists none.
		var group = requestData.messages.GroupBy(m=> new Tuple<string,int,string>(m.from,m.levelID,m.type)).Select(n => n.First()).ToList();
		foreach(GetRequest gr in group)
		{
			Request r = new Request();
			r.requestId = gr.fbRequestID;
			r.actionType = Request.GetActionType(gr.type);
			r.itemType = Request.GetItemType(gr.type);
			r.fromSocialId = gr.from;
			r.levelId = gr.levelID;
			r.extra = gr.extra;
			List<GetRequest> dupReqs = requestData.messages.Where(m=>m.from == gr.from && m.levelID == gr.levelID && m.type == gr.type).ToList();
			dupReqs.Remove(gr);
			r.duplcatedRequestIds = dupReqs.Select(m=>m.fbRequestID).ToArray();
			reqList.Add(r);
		}
		
		return reqList;
	}
} // RequestCenter
