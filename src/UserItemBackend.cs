/*
 * Sends user-item requests to the backend and reports the responses back to the caller. The
 * server's "ticket" count is the client's hearts. LoadUseritem reads hearts, gold and the
 * last-ticket time. StartLevel posts the level and booster lists and raises UpdateHeart with the
 * ticket count in the response. AddHeart posts a ticket increase. The pending callbacks live in
 * single fields, so each new request replaces the one stored before it.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public class UserItemBackend
{
	public event Action<int> UpdateHeart;

	public UserItemBackend(IBackendHandler backendHandler)
	{
		this.backendHandler = backendHandler;
	}

	public void LoadUseritem(Action<UserItem> callback)
	{
		// The endpoint template is filled with the user-item ID from the backend handler.
		string url = System.String.Format(BackendURL.GetUserItems, backendHandler.GetUserItemID());
		onUserItemLoaded = callback;
		backendHandler.MakeBackendRequest(url, UserItemCallback);

	}

	private void UserItemCallback(BackendResult result)
	{
		UserItem userItem = null;
		// On failure the callback still runs, but with a null item, so callers must handle null.
		if (result.Success)
		{
			PlayerItems playerItems = JsonReader.Deserialize<PlayerItems>(result.Body);
			userItem = new UserItem();
			userItem.Gold = playerItems.gold;
			// Server tickets map straight onto local hearts.
			userItem.Hearts = playerItems.ticket;
			userItem.MostRecentTimeStamp = playerItems.lastTicketAdded;
		}
		else
		{
			Debug.LogError("Loader User Item Failed: " + result.Body + "\n Status Code: " + result.StatusCode);
		}

		if (onUserItemLoaded != null)
		{
			onUserItemLoaded(userItem);
			// Cleared after one use, so a stray later response cannot call it again.
			onUserItemLoaded = null;
		}
    }

    public void OnHeartAdd(int heartChange)
    {
        AddHeart(heartChange);
    }

    public void StartLevel(int levelNum, string[] buyBoosters = null, string[] consumeBoosters = null, string[] gifts = null , BackendCallback onStartLevel = null)
	{
		string url = System.String.Format(BackendURL.StartLevel, backendHandler.GetUserItemID());
		StartLevelRequest request = new StartLevelRequest(levelNum, buyBoosters, consumeBoosters, gifts);
		onBackendCallback = onStartLevel;
		// The lambda stores onStartLevel again just before handling the response, because an
		// AddHeart call made meanwhile may have overwritten the shared field.
		backendHandler.MakeBackendRequest(url, result => { onBackendCallback = onStartLevel; StartLevelCallback(result); }, request, IWWW2_HttpMethod.POST);
	}
	
	private void StartLevelCallback(BackendResult result)
	{
        if (result.Success)
        {
            StartLevelResult startLevelResult = JsonReader.Deserialize<StartLevelResult>(result.Body);

            if (UpdateHeart != null)
            {
                UpdateHeart(startLevelResult.ticket);

            }
        }

        // Runs whether or not the request succeeded, so the caller always receives the raw result.
        if (onBackendCallback!= null)
        {
            onBackendCallback(result);
            
        }
    }

    public void AddHeart(int numhearts, BackendCallback onAddHeart = null)
    {
        string url = System.String.Format(BackendURL.AddTicket, backendHandler.GetUserItemID());
        AddTicketRequest request = new AddTicketRequest(numhearts);
        onBackendCallback = onAddHeart;
        // The caller's callback goes straight to the request, so the response skips
        // StartLevelCallback and UpdateHeart is not raised.
        backendHandler.MakeBackendRequest(url, onAddHeart, request, IWWW2_HttpMethod.POST);
    }

    private IBackendHandler backendHandler;
	private BackendCallback onBackendCallback;
	private Action<UserItem> onUserItemLoaded;

	/// <summary>
	/// Serialized as {ticket, actionType:"add"}; ticket is the number of hearts to add.
	/// </summary>
	class AddTicketRequest : IJsonSerializable
    {
        public int ticket;
        public string actionType = "add";

        public AddTicketRequest(int numHearts)
        {
            ticket = numHearts;
        }

        public string ToJson()
        {
            string str = JsonWriter.Serialize(this);
            return str;
        }
    }


    /// <summary>
    /// Shape of the start-level response; only ticket is read, in StartLevelCallback.
    /// </summary>
    class StartLevelResult : IJsonSerializable
    {
        public int ticket;
        public int gold;
        public string lastTicketAdded = String.Empty;
        public string currentTime = String.Empty;

        public string errorMessage = "default";

        public string ToJson()
        {
            string str = JsonWriter.Serialize(this);
            return str;
        }
    }

    /// <summary>
    /// Request body; the booster and gift arrays may be null and are serialized as given.
    /// </summary>
    class StartLevelRequest : IJsonSerializable
    {
        public int levelNumber;
        public string[] buyBoosters;
        public string[] consumeBoosters;
        public string[] gifts;
		
        public StartLevelRequest(int levelNum, string[] buyBoosters = null, string[] consumeBoosters = null, string[] gifts = null)
        {
            levelNumber = levelNum;
            this.buyBoosters = buyBoosters;
            this.consumeBoosters = consumeBoosters;
            this.gifts = gifts;
        }
		
        public string ToJson()
        {
            string str = JsonWriter.Serialize(this);
            return str;
        }
		
    }
}
