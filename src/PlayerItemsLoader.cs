/*
 * Fetches the current user's items from the backend. It passes the deserialized PlayerItems to the
 * callback, or null when the request fails.
 */
using System;
using JsonFx.Json;

public class PlayerItemsLoader
{
	private Action<PlayerItems> callback;
	private string ServerCallURL;
	private IBackendHandler backendHandler;

	public PlayerItemsLoader(IBackendHandler backendHandler)
	{
		this.backendHandler = backendHandler;
		ServerCallURL = BackendURL.GetUserItems;
	}

	public void loadPlayerItems(Action<PlayerItems> callback)
	{
		// Only the latest callback is kept, so with overlapping calls every response goes to the
		// last one.
		this.callback = callback;		

		// Fills the URL template with the user item id, which replaces the unformatted value set
		// in the constructor.
		ServerCallURL = String.Format(BackendURL.GetUserItems, backendHandler.GetUserItemID());
        backendHandler.MakeBackendRequest(ServerCallURL, backendCallback);
	}

	private void backendCallback(BackendResult result)
	{
		if (result.Success) 
		{
			PlayerItems playerWithItems = JsonReader.Deserialize<PlayerItems>(result.Body);
			callback(playerWithItems); 
		} 
		else 
		{
			callback(null);
		}
	}
}
