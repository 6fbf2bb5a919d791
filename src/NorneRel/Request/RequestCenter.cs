/*
 * Manages social help requests between friends on top of a social helper and the backend Messages
 * endpoint. Incoming messages are fetched and collapsed so each sender, level and type appears
 * once, with the other ids kept as duplicates. Accepting them posts acknowledgements, and outgoing
 * send or ask dialogs are recorded as one backend request per recipient. Every post goes through
 * post, which deletes acknowledged requests from the social side only after the backend accepts
 * them. SetItemIds must be called before any send or ask method, because they read itemIdDict
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;
using System.Linq;

namespace NorneRel.Request
{
	public class RequestCenter
	{
		private ISocialHelper socialHelper; 
		private IBackendHandler backendHandler;
		private List<RequestData> messageDataList;
		private Action<bool> acceptSendRequestCallback;
		private List<RequestData> requestList;
		private Dictionary<string, string> itemIdDict;
        public RequestCenter (ISocialHelper socialHelper, IBackendHandler backendHandler)
        {
            this.socialHelper = socialHelper;
            this.backendHandler = backendHandler;
		}

		public void SetItemIds(Dictionary<string, string> itemIdDict)
		{
			// A copy is stored, so later edits to the caller's dictionary have no effect; keys are
			// ItemType names such as "Heart".
			this.itemIdDict = new Dictionary<string, string>(itemIdDict);
		}

		public void GetMessage(Action<List<RequestData>> callback)
		{
			backendHandler.MakeBackendRequest(BackendURL.Messages, 
			                            new BackendCallback(delegate(BackendResult result) {
				if(!result.Success)
				{
					// On failure the callback still gets a list, empty, never null.
					callback(new List<RequestData>());
					return;
				}

				GetRequestData rawData = JsonReader.Deserialize<GetRequestData>(result.Body);
				List<RequestData> messageData = convertGetRequestDataToReqestList(rawData);
					
				callback(messageData);	


			}));

		}

		public void GetMessageCount(Action<int> callback)
		{


			backendHandler.MakeBackendRequest(BackendURL.MessageCount, 
			                                  new BackendCallback(delegate(BackendResult result) {
				if(!result.Success)
				{
					callback(0);
					return;
				}
				// The body is read as a JSON object; a missing messageCount key reports zero.
				IDictionary data = JsonReader.Deserialize(result.Body) as IDictionary;
				if(data.Contains("messageCount"))
				{
					callback((int)data["messageCount"]);
				}
				else
				{
					callback(0);
				}
			}));
		}

		public void AcceptSendRequest(List<RequestData> requestList, Action<bool> callback)
		{
			// Only Send entries are acknowledged; with none, false is returned without any request
			// being made.
			if(requestList.Where(m=>m.actionType == RequestData.RequestActionType.Send).Count() == 0)
			{
				callback(false);
				return;
			}
			PostRequestData postRequestData = new PostRequestData();

			foreach(RequestData data in requestList.Where(m=>m.actionType == RequestData.RequestActionType.Send))
			{
				// Each entry's own id and its merged duplicate ids are all acknowledged. For
				// example, entry A with duplicate A2 and entry B give A, A2, B.
				postRequestData.acknowledgements.Add(data.requestId);
				postRequestData.acknowledgements.AddRange(data.duplcatedRequestIds);
			}

			post (postRequestData, new BackendCallback(delegate(BackendResult result) {
				callback(result.Success);
			}));
		}

		public void AcceptAskRequest(List<RequestData> requestList, Action<bool> callback)
		{
			// Handles one group of Ask entries per call and recurses on what remains; the list
			// passed in is modified.
			RequestData request = requestList.Find(m=> m.actionType == RequestData.RequestActionType.Ask);

			if(request == null) 
			{
				callback(false);
				return;
			}
			//Find and remove all RequestData with same actionType, itemType, levelId that was requested 
			List<RequestData> sameRequest = requestList.FindAll(
				m => m.actionType == RequestData.RequestActionType.Ask && 
				m.itemType == request.itemType && 
				m.levelId == request.levelId);
			
			// All matching asks, from different friends, are answered by a single send to every
			// sender at once.
			requestList.RemoveAll(m=> sameRequest.Contains(m));
			
			List<string> allRequestId = new List<string>();
			List<string> fridendIds = new List<string>();
			foreach(RequestData r in sameRequest)
			{
				allRequestId.Add(r.requestId);
				allRequestId.AddRange(r.duplcatedRequestIds);
				fridendIds.Add(r.fromSocialId);
			}

			SendToFriend(request.itemType, new Action<bool>(delegate(bool success) {
				// Recursion continues whatever this send returned. Example: two Heart asks for
				// level 3 from X and Y plus one Send entry. The first call sends to X and Y; the
				// recursive call then finds no Ask left and reports false.
				if(requestList.Count > 0)
				{
					AcceptAskRequest(requestList, callback);
				} 
				else 
				{
					callback(true);
				}
			}), request.levelId, fridendIds.ToArray(), allRequestId.ToArray());
		}

		public void SendToFriend(RequestData.ItemType itemType, Action<bool> callback, 
		                         int levelId = 0, string[] friendIds = null, string[] relatedRequestId = null, string extra=null)
		{
			string message = "Send you a help";
			RequestData.RequestActionType actionType = RequestData.RequestActionType.Send;
			// An item type without an entry sends an empty item id.
			string itemIdString = itemIdDict.ContainsKey(itemType.ToString()) ? itemIdDict[itemType.ToString()] : string.Empty;
			
			socialHelper.SendItem(message, 
			                      itemIdString,
			                      friendIds, 
			                      new Action<bool, string, string[]>(delegate(bool success, string requestId, string[] fids) {
				if(success)
				{
					PostRequestData postRequestData = new PostRequestData();
					
					foreach(string fid in fids)
					{
						PostRequest postRequest = new PostRequest();
						
						// Request id 123 sent to friend 456 is stored as "123_456", giving each
						// recipient its own record.
						postRequest.fbRequestID = requestId + "_" + fid;
						postRequest.to = fid;
						postRequest.levelID = levelId;
						// For Send and Heart this yields "SendTicket".
						postRequest.type = RequestData.GetRequestString(actionType, itemType);
                        postRequest.extra = extra;
						postRequestData.requests.Add(postRequest);
					}

					if(relatedRequestId != null)
					{
						// Acknowledgements are only set when related ids are given, which is how
						// AcceptAskRequest clears the asks it answers.
						postRequestData.acknowledgements = relatedRequestId.ToList();
					}

					post(postRequestData,  new BackendCallback(delegate (BackendResult result) {
						if(callback != null)
						{
							callback(result.Success);
						}
					}));
				}
				else 
				{
					if(callback != null)
						callback(false);
				}
			}), string.Empty);
		}

		public void SendMoreMoveToFriend(Dictionary<string, int> friendsWithLevels, Action<bool> callback)
		{
			string message = "Send you a help";
			RequestData.RequestActionType actionType = RequestData.RequestActionType.Send;
			string itemIdString = itemIdDict.ContainsKey(RequestData.ItemType.MoreMove.ToString()) ? 
				itemIdDict[RequestData.ItemType.MoreMove.ToString()] : string.Empty;
			
			socialHelper.SendItem(message, 
			                      itemIdString,
			                      friendsWithLevels.Keys.ToArray(), 
			                      new Action<bool, string, string[]>(delegate(bool success, string requestId, string[] fids) {
				if(success)
				{
					PostRequestData postRequestData = new PostRequestData();
					
					foreach(string fid in fids)
					{
						PostRequest postRequest = new PostRequest();
						
						postRequest.fbRequestID = requestId + "_" + fid;
						postRequest.to = fid;
						// Every recipient id the helper returns must be a key of
						// friendsWithLevels, or the lookup throws KeyNotFoundException.
						postRequest.levelID = friendsWithLevels[fid];
						postRequest.type = RequestData.GetRequestString(actionType, RequestData.ItemType.MoreMove);
						postRequestData.requests.Add(postRequest);
					}
					
					post(postRequestData,  new BackendCallback(delegate (BackendResult result) {
                        if(callback != null)
						    callback(result.Success);
					}));
				}
				else 
				{
					if(callback != null)
						callback(false);
				}
			}), string.Empty);
		}

        public void AskFromFriend(RequestData.ItemType itemType, Action<bool> callback, int levelId=0)
		{
			string message = "Help needed";
			RequestData.RequestActionType actionType = RequestData.RequestActionType.Ask;
			string itemIdString = itemIdDict.ContainsKey(itemType.ToString()) ? itemIdDict[itemType.ToString()] : string.Empty;
			
			// No friend list is passed; recipients come back from the helper in fids.
			socialHelper.AskItem(message, 
			                      itemIdString,
			                      new Action<bool, string, string[]>(delegate(bool success, string requestId, string[] fids) {
				if(success)
				{
					PostRequestData postRequestData = new PostRequestData();
					
					foreach(string fid in fids)
					{
						PostRequest postRequest = new PostRequest();
						
						postRequest.fbRequestID = requestId + "_" + fid;
						postRequest.to = fid;
						postRequest.levelID = levelId;
						postRequest.type = RequestData.GetRequestString(actionType, itemType);
						postRequestData.requests.Add(postRequest);
					}
					
					post(postRequestData,  new BackendCallback(delegate (BackendResult result) {
                        if(callback != null)
						    callback(result.Success);
					}));
				}
				else 
				{
					if(callback != null)
						callback(false);
				}
			}), string.Empty);
		}

		private void post(PostRequestData data, BackendCallback callback)
		{
			BackendCallback onDone = callback;
			// The caller's callback is wrapped so acknowledged requests are deleted from the
			// social side only after the backend reports success. On failure they are left in
			// place, and onDone still runs.
			callback = new BackendCallback(delegate(BackendResult result) {
				if(result.Success)
				{
					foreach(string acknowledgement in data.acknowledgements)
					{
						socialHelper.DeleteRequest(acknowledgement);
					}
				}
				if(onDone != null)
					onDone(result);
			});
			backendHandler.MakeBackendRequest(BackendURL.Messages, 
			                            callback, data, 
			                            IWWW2_HttpMethod.POST);
			
		}

		#region private

		/// <summary>
		/// JsonWriter serialises the public fields by name, so renaming requests or
		/// acknowledgements changes the posted JSON.
		/// </summary>
		internal class PostRequestData : IJsonSerializable
		{
			public List<PostRequest> requests = new List<PostRequest>();
			public List<string> acknowledgements = new List<string>();

			public string ToJson()
			{
				return JsonWriter.Serialize(this);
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

		/// <summary>
		/// Field names must match the keys of each entry in the Messages response for JsonReader to
		/// fill them.
		/// </summary>
		internal class GetRequest
		{
			public string fbRequestID;
			public string from;
			public string type;
			public int levelID;
            public string extra;
		}

		private List<RequestData> convertGetRequestDataToReqestList(GetRequestData requestData)
		{
			List<RequestData> ret = new List<RequestData>();

			// Messages are grouped by sender, level and type, and the first of each group is kept.
			// Example: r1 and r2 from X for level 3 AskTicket plus r3 from Y give two entries, r1
			// with duplicate r2 and r3 with none.
			List<GetRequest> mergedRequest = requestData.messages.GroupBy(m=> new {m.from, m.levelID, m.type})
				.Select(n=>n.First()).ToList();

			foreach(GetRequest getR in mergedRequest)
			{
				RequestData data = new RequestData();
				data.requestId = getR.fbRequestID;
				data.actionType = RequestData.GetActionType(getR.type);
				data.itemType = RequestData.GetItemType(getR.type);
				data.fromSocialId = getR.from;
				data.levelId = getR.levelID;
                data.extra = getR.extra;


                 List<GetRequest> sameRequest = 
                    requestData.messages
							   .Where(m=> m.from == getR.from && 
							          m.levelID == getR.levelID && 
							          m.type == getR.type).ToList();
				
				// The kept message is removed by reference, leaving only the other ids as
				// duplicates.
				sameRequest.Remove(getR);

				data.duplcatedRequestIds = sameRequest.Select(m=>m.fbRequestID).ToArray();

				ret.Add(data);
			}

			return ret;
		}

		#endregion private
	}
}
