/*
 * Wraps the Facebook SDK for login, permission tracking, friend lists, app requests and profile
 * pictures. Each public operation calls FB and reports back through events rather than return
 * values, so callers subscribe before calling. Login refreshes activePermissions from the
 * permissions endpoint, and HasPermission reads that map. Pictures go through profilePicCache in
 * memory, UserProfilePicManager on disk, and a download coroutine run on the MonoBehaviour passed
 * in, which must stay alive for downloads to finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

namespace NorneRel.Social.Facebook
{

	public class FacebookSocialNetwork : ISocialData, ISocialLogging
	{
		#region Events

		public event Action InitComplete;
		public event Action InitFailed;

		public event Action LoginCompleted;
		public event Action LoginFailed;

		public event Action<FacebookRequestResult> InviteCompleted;
		public event Action InviteFailed;

		public event Action<IEnumerable<FacebookFriendData>> GetFriendsDataCompleted;
		public event Action GetFriendsDataFailed;
		public event Action<IEnumerable<FacebookFriendInviteData>> GetInvitiableFriendsDataCompleted;
		public event Action GetInvitiableFriendsDataFailed;

		public event Action<FacebookRequestResult, string> AskItemCompleted;
		public event Action<string> AskItemFailed;
		public event Action<FacebookRequestResult, string> SendItemCompleted;
		public event Action<string> SendItemFailed;
		#endregion
		private MonoBehaviour engine;
		/// <summary>
		/// Requested at Login as one comma-separated scope string, so AddPermission only takes
		/// effect on the next Login.
		/// </summary>
		private List<string> permissions = new List<string>(new string[] { "email", "publish_actions", "user_friends" });
		/// <summary>
		/// Last known grant state per requested permission. It is cleared on login and logout and
		/// refilled asynchronously.
		/// </summary>
		private Dictionary<string, bool> activePermissions = new Dictionary<string, bool>();
		/// <summary>
		/// Keyed by ConvertUrlToKey of the picture URL, holding the latest texture downloaded for
		/// it.
		/// </summary>
		private Dictionary<string, Texture2D> profilePicCache;

		public FacebookSocialNetwork(MonoBehaviour engine)
		{
			this.engine = engine;
			profilePicCache = new Dictionary<string, Texture2D>();
		}

		#region Helpers
		void APICall(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
		{
			// Every query gets the "v2.0/" prefix, so callers pass paths such as "me/friends".
			FB.API("v2.0/" + query,
					method,
					callback,
					formData);
		}

		Dictionary<string, object> parseString(string jsonString)
		{
			return Json.Deserialize(jsonString) as Dictionary<string, object>;
		}

		private void ParsePermissions(FBResult response)
		{
			Dictionary<string, object> data = parseString(response.Text);
			// Expects a "data" list of entries with "permission" and "status". Only names in the
			// permissions list are recorded, and each is true only when its status is "granted". A
			// response without "data" throws.
			foreach (var dataArray in (List<object>)data["data"])
			{
				//Parse Permissions
				var Dictionary = (Dictionary<string, object>)dataArray;
				foreach (var re in permissions)
				{
					if (Dictionary.ContainsKey("permission") && Dictionary["permission"].ToString() == re)
					{
						var granted = Dictionary["status"].ToString() == "granted";
						if (!activePermissions.ContainsKey(re))
						{
							activePermissions.Add(re, granted);
						}
						else
						{
							activePermissions[re] = granted;
						}
					}
				}
			}
		}

		private void GetActivePermissions()
		{
			APICall("me/permissions", HttpMethod.GET, (result) =>
			{
				// On an error the map stays empty after the Login clear, so HasPermission reports
				// false for everything.
				if (string.IsNullOrEmpty(result.Error))
				{
					ParsePermissions(result);
				}
			});
		}

		private string ConvertUrlToKey(string url)
		{
			string key = url.Replace("://", "_");
			key = key.Replace('/', '_');
			return key;
		}

		private IEnumerator LoadPictureCoroutine(string url, Action<Texture2D> loadedTextureCallback)
		{
			WWW picLink = new WWW(url);
			yield return picLink;

			// On error the callback is never invoked, so a waiting caller gets no answer.
			if (picLink.error != null)
			{
				Debug.LogWarning("Error on getting image from: " + url);
			}
			else if (picLink.isDone)
			{
				var cacheFileName = ConvertUrlToKey(url);
				var texture = picLink.texture;

				// Replaces any older texture under the same key so later lookups see the newest
				// one.
				if (profilePicCache.ContainsKey(cacheFileName))
				{
					profilePicCache[cacheFileName] = texture;
				}
				else
				{
					profilePicCache.Add(cacheFileName, texture);
				}

				// Saving runs as a separate coroutine, and the callback does not wait for it.
				engine.StartCoroutine(UserProfilePicManager.SavePicture(cacheFileName, texture));
				if (loadedTextureCallback != null)
				{
					loadedTextureCallback(texture);
				}
			}
			// Runs on both the error and success paths to release the request.
			picLink.Dispose();
		}

		private bool CheckCancelled(IDictionary dictionaryResult)
		{
			// bool.Parse accepts "true" or "false" in any letter case, and any other value throws
			// FormatException.
			return dictionaryResult.Contains("cancelled") && bool.Parse(dictionaryResult["cancelled"].ToString());
		}
		private bool isSessionValidByFBResult(FBResult result)
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("[FacebookHelper] isSessionValidByFBResult Error " + result.Error);
			}

			// Besides success, errors mentioning an unknown host or "offline" count as valid.
			// Callers also fail on any non-empty Error, so in practice only an empty Error passes.
			return string.IsNullOrEmpty(result.Error) ||
				   result.Error.Contains("java.net.UnknownHostException") ||
				   result.Error.Contains("offline");
		}
		#endregion

		#region Public Properties
		public string SocialID { get { return FB.UserId; } }
		public string SocialName { get; private set; }
		public string AccessToken { get { return FB.AccessToken; } }
		public Texture2D ProfilePic { get; private set; }
		public bool IsLogin { get { return FB.IsLoggedIn; } }
		#endregion Public Properties

		#region Permissions
		public void AddPermission(string permission)
		{
			permissions.Add(permission);
		}

		public bool HasPermission(string permission)
		{
			// A missing permission and one not granted both give false, and the answer is only as
			// fresh as the last permissions response.
			return activePermissions.ContainsKey(permission) && activePermissions[permission];
		}

		#endregion

		#region Public
		public void GetPictureFromUrl(string url, Action<Texture2D> textureCallback)
		{
			engine.StartCoroutine(LoadPictureCoroutine(url, textureCallback));
		}

		public void GetAccountProfilePicture(string socialId, Action<Texture2D> textureCallback)
		{
			// Width and height both take the configured profile size through the shared {1}
			// placeholder.
			string fbURL = string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={1}", socialId, PPLSDKConfig.inst.FacebookProfileSize.ToString());
			string key = ConvertUrlToKey(fbURL);

			// A cached null entry is treated as missing.
			if (profilePicCache.ContainsKey(key) && profilePicCache[key] != null)
			{
				if (textureCallback != null)
				{
					textureCallback(profilePicCache[key]);
				}
			}
			else
			{
				var tex = UserProfilePicManager.LoadPicture(key) as Texture2D;
				// Downloads when nothing is stored, when UserProfilePicManager reports the image
				// needs updating, or when the stored image is 50 pixels wide or less. A 50-wide
				// stored picture is fetched again, while a 51-wide one is returned as is.
				if (tex == null || UserProfilePicManager.IsFBImageNeededUpdate(key) || tex.width <= 50)
				{
					engine.StartCoroutine(LoadPictureCoroutine(fbURL, textureCallback));
				}
				else if (textureCallback != null)
				{
					textureCallback(tex);
				}
			}

		}

		public void Init()
		{
			// Raises InitComplete once the SDK reports that init is done.
			FB.Init(() =>
			{
				if (InitComplete != null)
				{
					InitComplete();
				}
			});

		}

		public void Login()
		{

			// When already logged in, returns without raising either login event.
			if (IsLogin)
			{
				return;
			}

			FB.Login(string.Join(", ", permissions.ToArray()),
				(result) =>
				{
					// LoginCompleted fires before the permissions refresh starts, so a handler
					// that checks HasPermission right away sees an empty map.
					if (result.Error != null || !FB.IsLoggedIn)
					{
						if (LoginFailed != null) LoginFailed();
					}
					else
					{
						if (LoginCompleted != null) LoginCompleted();
						activePermissions.Clear();
						GetActivePermissions();

					}
				});
		}

		public void Logout()
		{
			FB.Logout();
			activePermissions.Clear();
		}

		public void GetFreindsData()
		{
			APICall("me/friends", HttpMethod.GET, (result) =>
			 {
				 bool isValid = string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text);
				 if (isValid)
				 {
					 var jsonObject = Json.Deserialize(result.Text);
					 var resultCollection = jsonObject as IDictionary;
					 List<FacebookFriendData> friendData = new List<FacebookFriendData>();

					 // Each entry needs "id" and "name", and each FacebookFriendData starts its
					 // own picture fetch as it is built.
					 foreach (IDictionary member in (IList)resultCollection["data"])
					 {
						 friendData.Add(new FacebookFriendData(this, member["id"].ToString(), member["name"].ToString()));
					 }

					 if (GetFriendsDataCompleted != null)
					 {
						 GetFriendsDataCompleted(friendData.ToArray());
					 }
				 }
				 else if (GetFriendsDataFailed != null)
				 {
					 GetFriendsDataFailed();
				 }
			 });
		}

		public void GetInvitiableFriendsData()
		{
			// Asks for the name and the picture at the configured size, so each entry carries the
			// picture.data.url read below.
			APICall("me/invitable_friends?fields=picture.width(" + PPLSDKConfig.inst.FacebookProfileSize.ToString() + ").height(" + PPLSDKConfig.inst.FacebookProfileSize.ToString() + "),name", HttpMethod.GET, (result) =>
			{
				bool isValid = string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text);
				if (isValid)
				{
					var jsonObject = Json.Deserialize(result.Text);
					var resultCollection = jsonObject as IDictionary;
					List<FacebookFriendInviteData>  friendData = new List<FacebookFriendInviteData>();

					foreach (IDictionary member in (IList)resultCollection["data"])
					{
						// The entry's "id" becomes the invitation ID.
						friendData.Add(new FacebookFriendInviteData(this, member["id"].ToString(),
							member["name"].ToString(), (((IDictionary)member["picture"])["data"] as IDictionary)["url"].ToString()));
					}

					if (GetInvitiableFriendsDataCompleted != null)
					{
						GetInvitiableFriendsDataCompleted(friendData.ToArray());
					}
				}
				else if (GetInvitiableFriendsDataFailed != null)
				{
					GetInvitiableFriendsDataFailed();
				}
			});
		}

		public void InviteFriends(string message, string[] ids, string title)
		{
			FB.AppRequest(message, ids, null, null, null, String.Empty, title,
			(result) =>
			{
				// Any error fails the invite.
				if (!isSessionValidByFBResult(result) || !string.IsNullOrEmpty(result.Error))
				{
					if (InviteFailed != null)
					{
						InviteFailed();
					}
				}
				else
				{
					var jsonObject = Json.Deserialize(result.Text);
					var resultCollection = jsonObject as IDictionary;
					// A reply without "request", or one marked cancelled, counts as failure.
					// Otherwise "to" is copied into a string array, so its entries must be
					// strings.
					bool isValid = resultCollection.Contains("request") && !CheckCancelled(resultCollection);
					if (isValid)
					{
						string requestId = resultCollection["request"].ToString();
						IList toArray = resultCollection["to"] as IList;
						string[] toIds = new string[toArray.Count];
						toArray.CopyTo(toIds, 0);
						FacebookRequestResult requestResult = new FacebookRequestResult(requestId, toIds);

						if (InviteCompleted != null)
						{
							InviteCompleted(requestResult);
						}
					}
					else if (InviteFailed != null)
					{
						InviteFailed();
					}
				}
			});
		}
		
		public void AskItem(string message, string title, string itemId)
		{
			// itemId goes along as the object of an AskFor request and is passed back in both
			// events, so callers can tell concurrent requests apart.
			FB.AppRequest(message, OGActionType.AskFor, itemId, null, null, null, String.Empty, title,
			(result) =>
			{
				if (!isSessionValidByFBResult(result) || !string.IsNullOrEmpty(result.Error))
				{
					if (AskItemFailed != null)
					{
						AskItemFailed(itemId);
					}
				}
				else
				{
					var dict = Json.Deserialize(result.Text) as IDictionary;
					bool isValid = dict.Contains("request") && !CheckCancelled(dict);

					if (isValid)
					{
						string requestId = dict["request"].ToString();
						IList toArray = dict["to"] as IList;
						string[] toIds = new string[toArray.Count];
						toArray.CopyTo(toIds, 0);
						FacebookRequestResult requestResult = new FacebookRequestResult(requestId, toIds);

						if (AskItemCompleted != null)
						{
							AskItemCompleted(requestResult, itemId);
						}
					}
					else if (AskItemFailed != null)
					{
						AskItemFailed(itemId);
					}
				}
			});
		}

		public void SendItem(string message, string[] to, string title, string itemId)
		{
			// Sends to the given recipients, and the reply is checked the same way as in AskItem
			// and InviteFriends.
			FB.AppRequest(message, OGActionType.Send, itemId, to, "", title,
			(result) =>
			{
				if (!isSessionValidByFBResult(result) || !string.IsNullOrEmpty(result.Error))
				{
					if (SendItemFailed != null) SendItemFailed(itemId);
				}
				else
				{
					var jsonObject = Json.Deserialize(result.Text);
					var resultCollection = jsonObject as IDictionary;
					bool isValid = resultCollection.Contains("request") && !CheckCancelled(resultCollection);

					if (isValid)
					{
						string requestId = resultCollection["request"].ToString();
						IList toArray = resultCollection["to"] as IList;
						string[] toIds = new string[toArray.Count];
						toArray.CopyTo(toIds, 0);
						FacebookRequestResult requestResult = new FacebookRequestResult(requestId, toIds);

						if (SendItemCompleted != null)
						{
							SendItemCompleted(requestResult, itemId);
						}
					}
					else if (SendItemFailed != null)
					{
						SendItemFailed(itemId);
					}
				}
			});
		}
		#endregion
	}
}
