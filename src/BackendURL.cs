/*
 * Builds backend endpoint URLs by putting a host name, stored once through SetHostName, in front
 * of each path. Until the host name is set, CreateFullUrl returns the bare path. Paths containing
 * {0} have it filled with the user ID when BackendHandler sends them. PurchaseVerify is the
 * exception: it builds its URL from its own template instead of the host name.
 */
using System;

public class BackendURL
{
	private static string hostName = String.Empty;

	//Authentication
	public static string LoginDeviceUrl
	{
		get { return CreateFullUrl("/api/v2/login/mobile_device"); }
	}

	public static string LoginFacebookUrl
	{
		get { return CreateFullUrl("/api/v2/login/facebook"); }
	}

	// Level Progress
	public static string GameProgress
	{
		get { return CreateFullUrl("/api/v2/users/{0}/game_progress"); }
	}

	// Friends Progress
	public static string FriendProgress
	{
		get { return CreateFullUrl("/api/v2/users/{0}/facebook_friends/level_progress"); }
	}

	// Friends Score
	public static string FriendScore
	{
		get { return CreateFullUrl("/api/v2/users/{0}/facebook_friends/game_score"); }
	}

	// User Messages
	public static string Messages
	{
		get { return CreateFullUrl("/api/v2/users/{0}/messages"); }
	}

	//User Message Count
	public static string MessageCount
	{
		get { return CreateFullUrl("/api/v2/users/{0}/message_count"); }
	}

	// UserItems
	public static string BuyItemsWithGold
	{
		get { return CreateFullUrl("/api/v2/user_items/{0}/buy"); }
	}

	public static string AddFreeGold
	{
		get { return CreateFullUrl("/api/v2/user_items/{0}/gold"); }
	}

	public static string RemoveGold
	{
		get { return CreateFullUrl("/api/v2/user_items/{0}/remove_gold");}
	}
	
	//Purchestore
	public static string PurchaseVerify
	{
		get { 
			// In the template, {0} is the environment and {1} is the store.
			string url = "https://scrooge-{0}.purchases.example/{1}";
			// GAME_SERVER_URL (e.g. http://127.0.0.1:5000) points purchase verification at another server.
			string gameServer = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			// The override keeps the same two slots, so a Production target yields the override
			// value followed by /purchases/prod/google.
			if (!string.IsNullOrEmpty(gameServer)) url = gameServer + "/purchases/{0}/{1}";

				// The initial value is always overwritten: Production targets give prod and every
				// other target gives test. A test target therefore fills the template with test
				// and google.
				String env = "prod";

                if (PPLSDKConfig.inst.TargetServer == PPLSDKConfigData.Environment.Production)
                {
					env = "prod";
				}
				else
				{
					env = "test";
				}

			string store = "google"; 
			return String.Format(url, env, store);
		}
	}

	// Inventory
	public static string GetUserItems
	{
		get { return CreateFullUrl("/api/v2/user_items/{0}"); }
	}
	
	//Rewards
	public static string RedeemRewards
	{
		get { return CreateFullUrl("/api/v2/user_items/{0}/redeem_rewards"); }
	}

	public static string Rewards
	{
			get { return CreateFullUrl("/api/v2/user_items/{0}/rewards"); }
    }

    //gifts
    public static string Gift
    {
        get { return CreateFullUrl("/api/v2/user_items/{0}/gifts"); }
    }
	// Notifications
	public static string AddDeviceToken
	{
		get { return CreateFullUrl("/api/v2/users/{0}/devices"); }
	}

	// Analytics
	public static string StartLevel
	{
		get { return CreateFullUrl("/api/v2/user_items/{0}/start_level"); }
	}

	//ticket
	public static string AddTicket
	{
			get { return CreateFullUrl("/api/v2/user_items/{0}/ticket"); }
		}

	// Advertising
	public static string AdvertisingToken
	{
		get { return CreateFullUrl("/api/v2/user_items/{0}/advertising_tokens"); }
	}

	// Payment
	public static string IdentifyOrder
	{
		get { return CreateFullUrl("/api/v2/stores/facebook/payments"); }
	}

	public static string FulfillOrder
	{
		get { return CreateFullUrl("/api/v2/stores/facebook/payments/{0}"); }
	}

	public static string PurchaseURL
	{
		get { return CreateFullUrl("/open_graph/product"); }
	}

	public static void SetHostName(string hostName)
	{
		// Only the first non-empty host name is kept, and later calls are ignored. An empty or
		// null value leaves the field empty, so a later call can still set it.
		if (String.IsNullOrEmpty(BackendURL.hostName))
		{
			BackendURL.hostName = hostName;
		}
	}

	/// <summary>
	/// Plain concatenation with no separator added; every path here already begins with a slash.
	/// </summary>
	public static String CreateFullUrl(string methodUrl)
	{
		return hostName + methodUrl;
	}
}
