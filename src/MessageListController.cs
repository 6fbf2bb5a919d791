/*
 * Holds the message list on top of ContinuousListAbstract and edits its originalData and dataList
 * directly. ParseInitialData builds one row per request, taking the sender name from the friend
 * store. The first call initialises the view; later calls re-seed it and refresh. One frame later
 * profile pictures are resolved, either from a saved file or by a download whose callback fills
 * the matching rows. Every field or picture change goes through UpdateData, which copies into both
 * lists by id and repopulates any visible item bound to that row.
 */
using UnityEngine;
using Facebook;
using System.Collections;
using System.Collections.Generic;

public class MessageListController : ContinuousListAbstract<MessageItemData> 
{
    private bool hasInitialized;
    

    public override void UpdateData(MessageItemData updatedData)
    {
	
		// Every entry with a matching id is updated in both lists; with duplicate ids, the last
		// match in dataList sets dataIndex.
		for (int i = 0; i < originalData.Count; i++)
		{
			if (originalData[i].id == updatedData.id)
			{
				originalData[i].request = updatedData.request;
				originalData[i].name = updatedData.name;
				originalData[i].profilePic = updatedData.profilePic;
			}
		}
		
		int dataIndex = -1;
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].id == updatedData.id)
            {
                dataIndex = i;
                dataList[i].request = updatedData.request;
                dataList[i].name = updatedData.name;
                dataList[i].profilePic = updatedData.profilePic;
            }
        }

        if (dataIndex >= 0)
        {
            // Only pooled items currently bound to that row index are repopulated, so a row that
            // is off screen is updated in data but not redrawn.
            for (int i = 0; i < itemManager.ItemCount; i++)
            {
                ContinuousListItemAbstract<MessageItemData> listItem = itemManager.GetComponentReferenceByIndex(i);
                if (listItem.ItemDataIndex == dataIndex)
                {
                    PopulateListItemWithIndex(listItem, dataIndex);
                }
            }
        }
    }
	
		
	public void ParseInitialData (List<Request> msgRequests)
	{
		StartCoroutine(InitRoutine(msgRequests));
	}
	
	private IEnumerator InitRoutine (List<Request> msgRequests)
	{
		InitializeMessageData(msgRequests);
		// Pictures are resolved one frame after the rows are built and the view is set up.
		yield return 0;
		InitializeProfilePictures();
	}
	
	private void InitializeMessageData (List<Request> msgRequests)
	{
		List<MessageItemData> 	msgDataList 		= new List<MessageItemData>();
		
		foreach (var req in msgRequests)
		{
			MessageItemData 	msgData 	= new MessageItemData();
			FriendData			fFDData			= PPLSDK.FriendStore.GetFriendDataBySocialId(req.fromSocialId);	//Request doesn't include the name; this does.
		
			msgData.id 								= req.requestId;
			msgData.name							= fFDData.Name;
			msgData.request 						= req;
			
			msgDataList.Add(msgData);
		}
		
		// The first call uses InitView. Later calls replace the data with SetInitData and redraw
		// from index 0.
		if (hasInitialized)
		{
			SetInitData(msgDataList);
			RefreshView (0);
		}
		else
		{
			InitView(msgDataList, 0);
			hasInitialized = true;
		}
		
		
	}
	
	private void InitializeProfilePictures ()
	{
		int listCount = originalData.Count;
		for (int i=0; i<listCount; i++)
		{
			MessageItemData msgItemData = originalData[i];
			string fbid = msgItemData.request.fromSocialId;
			
			// The saved file name is the sender's social id plus ".jpg". If no file is found, the
			// code falls back to a download that reports through OnLoadPicComplete.
			Texture savedPic = UserProfilePicManager.LoadPicture (fbid + ".jpg");
			if (savedPic == null)
			{
				DCProfilePicManager.GetInstance().LoadProfilePicture (fbid, null, OnLoadPicComplete);
			}
			else
			{
				msgItemData.profilePic = savedPic;
				UpdateData(msgItemData);
			}
		}
	}
	
	public List<MessageItemData> GetMessageItemData ()
	{
		return originalData;
	}
	
	/// <summary>
	/// Returns false for an Ask for a MapPiece when the string stored under "SINGLEMAP_" plus the
	/// sender id equals today's date string. Every other request returns true.
	/// </summary>
	private bool WillShowOnList (Request req)
	{
		string today = System.DateTime.Today.ToString ();
		string trackDataKey = "SINGLEMAP_" + req.fromSocialId;
		string lastDateRequested = PersistentStorage.GetString (trackDataKey);
		if (req.itemType == Request.ItemType.MapPiece 
			&& req.actionType == Request.RequestActionType.Ask
			&& lastDateRequested != null && lastDateRequested != string.Empty
			&& lastDateRequested == today)
		{
			return false;
		}
		
		return true;
	}
	
	public void OnLoadPicComplete (string socialID, Texture tex)
	{
		int listCount = originalData.Count;
		for (int i=0; i<listCount; i++)
		{
			MessageItemData msgItemData = originalData[i];
			string fbid = msgItemData.request.fromSocialId;
			// Every row from the same sender gets the texture, since one sender can have several
			// requests.
			if (fbid == socialID)
			{
				msgItemData.profilePic = tex;
				UpdateData(msgItemData);
			}
		}
	}
}
