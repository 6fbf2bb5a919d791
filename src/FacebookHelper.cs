/*
 * Wraps the Facebook Unity SDK (the static FB class) for the game: SDK init, login with a fixed
 * permission set plus optional extras, Graph API reads of friends and invitable friends, app
 * requests, activity-feed posts and profile pictures. Caller callbacks are kept in fields
 * (loginDelegate, sendRequestDelegate, cachePermissionCallback) and run later from the SDK's
 * completion handlers, so only one pending call of each kind is tracked and a second call before
 * the first finishes replaces its callback. After a successful login, granted permissions are
 * fetched from me/permissions into permissionsCache, which PostActivityFeed checks. Profile
 * pictures are looked up in memory, then in files through UserProfilePicManager, then downloaded
 * by a coroutine that fills both.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using JsonFx.Json;
using Facebook.MiniJSON;


/// <summary>
/// Holds the text, texture, error and parsed object of one Graph response; values are set only in
/// the constructor, and createFBHResult builds one from an FBResult.
/// </summary>
public class FBHResult
{
	public FBHResult(string text, UnityEngine.Texture2D texture, string error, object data)
	{
		Data = data;
		Text = text;
		Error = error;
		Texture = texture;
	}
	
	public object Data
	{
		get;
		private set;
	}
	
	public string Text
	{
		get;
		private set;
	}
	
	public Texture2D Texture
	{
		get;
		private set;
	}
	
	public string Error
	{
		get;
		private set;
	}
};

public class FacebookHelper : ISocialHelper
{
	public delegate void FacebookHelperDelegate(FBHResult result);
    /// <summary>
    /// Requested at every login and also the only permission names that ParsePermissions records in
    /// permissionsCache.
    /// </summary>
    private static String[] permissions = { "email", "publish_actions", "user_friends" };

	private System.Action<bool, string> loginDelegate;
    private System.Action<bool, string, string[]> sendRequestDelegate;
	/// <summary>
	/// In-memory picture cache, keyed by ConvertUrlToKey of the picture URL; only
	/// LoadPictureRoutine writes to it.
	/// </summary>
	private Dictionary<string, Texture> pictureProfileDics = new Dictionary<string, Texture>();

    private System.Action initCallBack = null;
    /// <summary>
    /// Maps a permission name to whether the last me/permissions response said "granted"; a missing
    /// key counts as not granted.
    /// </summary>
    private Dictionary<string, bool> permissionsCache = new Dictionary<string, bool>();
	System.Action cachePermissionCallback = null;
	/// <summary>
	/// Set by the first PostActivityFeed call so permissions are fetched only once; Init resets it,
	/// Logout does not.
	/// </summary>
	bool permissionsCacheFlag = false;

	public enum IMAGE_SIZE { small, normal, large, square }

    /// <summary>
    /// Resetting the flag makes the next PostActivityFeed refetch permissions; the callback is
    /// stored and run from onInitComplete.
    /// </summary>
    public void Init(System.Action callback)
    {
        permissionsCacheFlag = false;
        this.initCallBack = callback;
        FB.Init(onInitComplete, onHideUnity);
    }

	public bool IsSessionValid
	{
		get
		{
			return FB.IsInitialized && FB.IsLoggedIn;
		}
	}

	public bool IsInitialised
	{
		get
		{
			return FB.IsInitialized;
		}
	}

	/// <summary>
	/// The callback is stored in loginDelegate and called from onLoginComplete on every path,
	/// including the already-logged-in path.
	/// </summary>
	public void Login(System.Action<bool, string> callBack, string[] extraPermissions = null)
	{
        Debug.Log("login " + callBack + " ::" + FB.IsLoggedIn);
		loginDelegate = callBack;
		if(FB.IsLoggedIn)
		{
			// A synthetic result with a null error goes down the success branch of
			// onLoginComplete, which reports success and refreshes permissionsCache.
			onLoginComplete(new FBResult("Already Logged In",null));
		}
		else
		{
            String userPermissions = GetPermissionsCSV();

            if (extraPermissions != null)
            {
                String extraCSV = string.Join(", ", extraPermissions);
                // Extras are appended to the fixed list, e.g. { "user_birthday" } gives "email,
                // publish_actions, user_friends, user_birthday".
                userPermissions += ", " + extraCSV;
            }

            Debug.Log("FbPermissions:" + userPermissions);
            FB.Login(userPermissions, facebookDelegateForLogin);
		}
	}

	public void GetFriends(Action<bool, FriendDataList> callback)
	{
		APICall("me/friends", Facebook.HttpMethod.GET, (result) => {
			// Success needs both no error and a non-empty body; on failure the callback still
			// receives an empty list, not null.
			bool success = string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text);

			FriendDataList friendList = new FriendDataList();
			if(success) {
				object dict = Facebook.MiniJSON.Json.Deserialize(result.Text);
				IDictionary friendsDataDict = dict as IDictionary;

                // Expects a top-level "data" array whose entries each carry "id" and "name"; a
                // missing key throws inside the SDK callback.
                foreach (IDictionary friendIterator in ((IList)friendsDataDict["data"])) {
					friendList.Add(new FriendData() {
						SocialId = friendIterator["id"].ToString(),
						Name = friendIterator["name"].ToString()
					} );
				}

			}
			callback(success, friendList);
		});
	}

    /// <summary>
    /// Every query is sent with a "v2.0/" prefix, e.g. "me/friends" becomes "v2.0/me/friends";
    /// formData is passed through as the request body fields.
    /// </summary>
    private void APICall(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        FB.API("v2.0/" + query, method, callback, formData);
    }

	public void GetInviatableFriends(System.Action<bool, InvitableFriendList> callback)
	{
        int profileSize = PPLSDKConfig.inst.FacebookProfileSize;
		// Asks for square pictures of the configured size plus the name, e.g. size 100 gives
		// "picture.width(100).height(100),name".
		APICall("me/invitable_friends?fields=picture.width(" + profileSize + ").height(" + profileSize + "),name", Facebook.HttpMethod.GET, (result) => {
			bool success = string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text);
			if(!success)
			{
				// Unlike GetFriends, failure passes null rather than an empty list.
				callback(false, null);
				return;
			}

			object dict = Facebook.MiniJSON.Json.Deserialize(result.Text);
			IDictionary friendsDataDictionary = dict as IDictionary;

			InvitableFriendList friendList = new InvitableFriendList();
			foreach (IDictionary friendIterator in ((IList)friendsDataDictionary["data"])) {
				friendList.Add( new InvitableFriendData() {
					InvitationId = friendIterator["id"].ToString(),
					Name = friendIterator["name"].ToString(),
					ProfilePictureUrl = ((friendIterator["picture"] as IDictionary)["data"] as IDictionary)["url"].ToString()
				} );
			}
			callback(true, friendList);
		});
	}
	
    public void Logout()
    {
        // Clears cached permissions but leaves permissionsCacheFlag set, so PostActivityFeed
        // reports publish_actions as missing until onLoginComplete or a new Init refetches them.
        permissionsCache.Clear();
        FB.Logout();
    }

	public string SocialUserId
	{
		get{
			return FB.UserId;
		}
	}

	public string AccessToken {
		get{ 
			return FB.AccessToken;
		}
	}

	public void LogEvent(string eventName, Dictionary<string, object> parameters = null, float sum = 0)
	{
		// Events are dropped without notice while not logged in.
		if(FB.IsLoggedIn)
        {
            FB.AppEvents.LogEvent(eventName, sum, parameters);
		}
	}

    public void SendItem(string message, string itemId, string[] to, System.Action<bool, string, string[]> callback, string title = "")
    {
        // SendItem, AskItem, Invite and SendRequest all share sendRequestDelegate and
        // onSendRequestCallback, so overlapping requests report only to the last caller.
        sendRequestDelegate = callback;
        FB.AppRequest(message, Facebook.OGActionType.Send, itemId, to, String.Empty, title, onSendRequestCallback);
    }

	public void AskItem(string message, string itemId, System.Action<bool, string, string[]> callback, string title = "")
	{
		sendRequestDelegate = callback;
		FB.AppRequest(message, Facebook.OGActionType.AskFor, itemId, null, null, null, String.Empty, title, onSendRequestCallback);
	}

    public void Invite(string message, string[] to, System.Action<bool, string, string[]> callback, string title)
    {
        sendRequestDelegate = callback;
        FB.AppRequest(message, to, null, null, null, String.Empty, title, onSendRequestCallback);
    }

    public void SendRequest(string message, System.Action<bool, string, string[]> callback, 
        string title = "", 
        string[] to = null,
        List<object> filters = null, 
        string[] excludesIds = null)
    {
        sendRequestDelegate = callback;
        FB.AppRequest(message, to, filters, excludesIds, null, String.Empty, title, onSendRequestCallback);
    }

    public void DeleteRequest(string requestId)
    {
        // Fire-and-forget: no callback, so a failed delete is not reported.
        APICall(requestId, Facebook.HttpMethod.DELETE);
    }

    private void onSendRequestCallback(FBResult result)
    {
		// Errors other than network ones count as an invalid session: the caller gets failure and
		// PPLSDK.Login is started again.
		bool isSuccess = isSessionValidByFBResult(result);
		if(!isSuccess)
		{
			if(sendRequestDelegate != null)
				sendRequestDelegate(false, null, null);
			PPLSDK.Login(null);
			return;
		}
        
		if(sendRequestDelegate != null)
		{
			// Network errors pass the session check above but still end here as a plain failure.
			if(!string.IsNullOrEmpty(result.Error))
			{
				Debug.LogError(result.Error);
				sendRequestDelegate(false, null, null);
				return;
			}

			object dict = Facebook.MiniJSON.Json.Deserialize(result.Text);
			IDictionary requestDictionary = dict as IDictionary;

			// A dialog closed without sending lacks "request" or carries "cancelled"; both report
			// failure.
			if(!requestDictionary.Contains("request") || CheckCancelled(requestDictionary))
			{
				sendRequestDelegate(false, null, null);
				return;
			}
		
			string requestId = requestDictionary["request"].ToString();
			IList to = requestDictionary["to"] as IList;
			// The "to" list is copied element by element into a string array of the same length.
			string[] toArr = new string[to.Count];
			to.CopyTo(toArr, 0);
		
			sendRequestDelegate(true, requestId, toArr);
		}
    }

    private bool CheckCancelled(IDictionary dictionaryResult)
    {
        // The value is read through ToString, so a JSON true becomes "True", which bool.Parse
        // accepts.
        return dictionaryResult.Contains("cancelled") && bool.Parse(dictionaryResult["cancelled"].ToString());
    }

    private bool CheckPermission(String permissionId)
    {
        return permissionsCache.ContainsKey(permissionId) && permissionsCache[permissionId];
    }

	/// <summary>
	/// The first call fetches permissions and re-enters itself from that callback; the flag is set
	/// before the fetch so the re-entered call goes straight to the permission check.
	/// </summary>
	public void PostActivityFeed(string actionString, Dictionary<string, string> parameters, System.Action<bool> callback = null)
	{
		if(!permissionsCacheFlag)
		{
			permissionsCacheFlag = true;
			CachePermissions(()=>{
				PostActivityFeed(actionString, parameters, callback);	
			});
			return;
		}

        if (CheckPermission("publish_actions"))
        {
			APICall("me/" + actionString, Facebook.HttpMethod.POST, (result) => {
				// The optional callback gets true only when the POST to "me/" plus the action
				// returns no error.
				if(callback != null) callback(string.IsNullOrEmpty(result.Error));
			}, parameters);
		}
		else
		{
			Debug.Log("<color=\"red\">publish_actions not permitted</color>");
			if(callback != null) callback(false);
		}
	}

	private bool isSessionValidByFBResult(FBResult result)
	{
		if(!string.IsNullOrEmpty(result.Error))
			Debug.Log("[FacebookHelper] isSessionValidByFBResult Error " + result.Error );
		// Unknown-host and "offline" errors are treated as connectivity problems, so the session
		// still counts as valid.
		return string.IsNullOrEmpty(result.Error) || result.Error.Contains("java.net.UnknownHostException") || result.Error.Contains("offline");
	}


    public void LoadProfilePicture(string socialId, Transform target)
    {
        string url = GetImageUrlBySocialId(socialId);
        // Passing the target means a downloaded picture is attached by LoadPictureRoutine itself;
        // a cached one is attached here through the callback.
        CachePicture(url, (Texture texture) =>
	    {
            attachPicture(target, texture);
        }, target);
    }

    public void GetProfilePictureBySocialId(string socialId, Action<Texture> textureCallback)
    {
        string url = GetImageUrlBySocialId(socialId);
        CachePicture(url, (Texture texture) =>
        {
            textureCallback(texture);
        });
    }

    public void GetProfilePictureByUrl(string url, Action<Texture> textureCallback)
    {        
        CachePicture(url, (Texture texture) =>
        {
            textureCallback(texture);
        });
    }

    public string GetImageUrlBySocialId(string socialId)
    {
        //"https://graph.facebook.com/<user-id>/picture?width=100&height=100
        int profileSize = PPLSDKConfig.inst.FacebookProfileSize;
        return "https://graph.facebook.com/" + socialId + "/picture?width=" + profileSize + "&height=" + profileSize;
    }

    private string ConvertUrlToKey(string url){
        string key = url.Replace("://", "_");
        key = key.Replace('/', '_');
        return key;
    }

    /// <summary>
    /// Looks in memory first, then in the file "&lt;key&gt;.jpg"; a file is refused when missing,
    /// stale by IsFBImageNeededUpdate, or 50 pixels wide or less, and then the picture is
    /// downloaded. A file that passes is not put in the memory cache.
    /// </summary>
    private void CachePicture(string key, Action<Texture> textureCallback, Transform target = null)
    {
        string dictKey = ConvertUrlToKey(key);
        Texture pic = pictureProfileDics.ContainsKey(dictKey) ? pictureProfileDics[dictKey] : null;
        if (pic == null)
        {
            pic = UserProfilePicManager.LoadPicture(dictKey + ".jpg");
            if (pic == null || UserProfilePicManager.IsFBImageNeededUpdate(dictKey + ".jpg") || pic.width <= 50)            
            {
                // After a download the callback runs only for a non-null texture; when a target
                // was given, LoadPictureRoutine attaches the picture and does not call back at
                // all.
                loadImageByUrlKey(key, target, (Texture texture) => {
                    if (texture != null)
                    {
                        textureCallback(texture);
                    }
                });                
                return;
            }
            else
            {
                pic.anisoLevel = 0;
                if (textureCallback != null)
                {
                    textureCallback(pic);
                }
                return;
            }
        }
        else
        {
            if (textureCallback != null)
            {
                textureCallback(pic);
            }
        }
    }

    /// <summary>
    /// Replaces the target's "image" child: the old child is always removed, and a new sprite child
    /// is made only for a texture wider than 50 pixels.
    /// </summary>
    private void attachPicture(Transform target, Texture pic)
    {
        if (target != null)
        {
            Transform go = target.FindChild("image");
            if (go != null)
            {
                // Unity destroys at the end of the frame, so the old and new "image" children
                // exist together until then.
                GameObject.Destroy(go.gameObject);
                go = null;
            }
            if (pic != null && pic.width > 50)
            {
#region image sprite
                GameObject imageObj = new GameObject("image");
                SpriteRenderer spriteRenderer = imageObj.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = Sprite.Create(pic as Texture2D, new Rect(0, 0, pic.width, pic.height), new Vector2(0.5f, 0.5f), 1);
                spriteRenderer.sprite.name = "image";
                imageObj.transform.parent = target;
                // The sprite uses 1 pixel per unit, so this scale makes it 100 local units tall,
                // e.g. a 200-pixel-high picture gets scale 0.5; width keeps the aspect ratio.
                imageObj.transform.localScale = Vector3.one * 100 / (float)pic.height;
                imageObj.transform.localPosition = Vector3.zero;
                imageObj.transform.localRotation = Quaternion.identity;
                imageObj.layer = target.gameObject.layer;
#endregion
            }
            
        }
    }

    private void loadImageByUrlKey(string url, Transform target, Action<Texture> textureCallback)
	{
        PPLSDK.StartCoroutine (LoadPictureRoutine(url, target, textureCallback));
	}

    /// <summary>
    /// On a download error only a warning is logged and no callback runs. On success the texture
    /// replaces any memory entry, is attached or handed to the callback, and is then saved to
    /// "&lt;key&gt;.jpg", in the background or not depending on configuration.
    /// </summary>
    private IEnumerator LoadPictureRoutine(string url, Transform target, Action<Texture> loadedTextureCallback)    
	{
		WWW link = new WWW (url);
		yield return link;
        
		if(link.error != null)
		{
			UnityEngine.Debug.LogWarning("WWW error: " + link.error);
		}
		else if(link.isDone)
		{
            Texture pic = link.texture;
            string dictKey = ConvertUrlToKey(url);
            if (pictureProfileDics.ContainsKey(dictKey))
            {
                pictureProfileDics[dictKey] = pic;
            }
            else
            {
                pictureProfileDics.Add(dictKey, pic);
            }


            if(target != null){
                attachPicture(target, pic);
            }
            else
            {
                loadedTextureCallback(pic);
            }
            
            if (PPLSDKConfig.inst.ThreadedFBPictureSave)
            {
                PPLSDK.StartCoroutine(UserProfilePicManager.SavePictureAsync(dictKey + ".jpg", pic));
            }
            else
            {
                PPLSDK.StartCoroutine(UserProfilePicManager.SavePicture(dictKey + ".jpg", pic));
            }
        }
        // Runs on both the error and success paths to release the request.
        link.Dispose();
	}

	private Dictionary<string, object> parseString(string jsonString){
		// Returns null when the JSON root is not an object.
		return Facebook.MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;
	}

	private FBHResult createFBHResult(FBResult result, object someObject ){
		FBHResult response = new FBHResult(result.Text, result.Texture, result.Error, someObject );
		return response;
	}

	private void facebookDelegateForLogin(FBResult result)
	{
        UnityEngine.Debug.Log("facebookDelegateForLogin :" + result.Text);
		onLoginComplete(result);
	}

	/// <summary>
	/// The stored callback runs even after an error, so a pending PostActivityFeed goes on and
	/// finds publish_actions missing.
	/// </summary>
	private void onPermissionsCallback(FBResult response)
	{
		if(string.IsNullOrEmpty(response.Error))
		{
            ParsePermissions(response);
		}
		else
		{
			Debug.LogError(response.Text);
		}
        
		if(cachePermissionCallback != null){
			cachePermissionCallback();
		}
    }

    /// <summary>
    /// Expects "data" entries shaped like {"permission": name, "status": value}; any status other
    /// than "granted" stores false, and names not returned keep their earlier cached value.
    /// </summary>
    private void ParsePermissions(FBResult response)
	{
        Dictionary<string, object> dict = parseString(response.Text);
        foreach(var permission in (List<object>)dict["data"])
        {
            var permissionsDictionary = (Dictionary<string, object>)permission;        
            foreach(var permissionKey in permissions)
            {
                if( permissionsDictionary.ContainsKey("permission") && 
                    permissionsDictionary["permission"].ToString() == permissionKey)
                {
                    bool granted = permissionsDictionary["status"].ToString() == "granted";
                    if(!permissionsCache.ContainsKey (permissionKey) )
                    {
                        permissionsCache.Add(permissionKey, granted);
                    }
                    else
                    {
                        permissionsCache[permissionKey] = granted;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Any non-null error, even an empty one, is reported as failure; otherwise FB.IsLoggedIn tells
    /// cancellation from success.
    /// </summary>
    private void onLoginComplete(FBResult result)
	{
		if( result.Error != null)
		{
			UnityEngine.Debug.Log("FacebookHelper - Error Text " + result.Error );
			if(loginDelegate != null)
			{
				loginDelegate(false, "Error Response:\n" + result.Error);
			}
		}
		else if(!FB.IsLoggedIn)
		{
			UnityEngine.Debug.Log("FacebookHelper - Login Cancelled");
			if(loginDelegate != null)
			{
				loginDelegate(false, "Login cancelled by Player");
			}
		}
		else
		{
			UnityEngine.Debug.Log("FacebookHelper - Login Sucess");
			if(loginDelegate != null)
			{
				loginDelegate(true, "Login was successful!");
            }
            // Runs after the caller has been told of success, with no callback, so it also
            // replaces any callback a pending PostActivityFeed fetch had stored.
            CachePermissions();
        }
	}

	private void CachePermissions(System.Action callback = null)
	{		
		cachePermissionCallback = callback;
        APICall("me/permissions", Facebook.HttpMethod.GET, 
            onPermissionsCallback
        );
	}

    private String GetPermissionsCSV()
    {
        return String.Join(", ", permissions);
    }

    private void onInitComplete()
    {
        Debug.Log("[FacebookHelper] UserId:" + FB.UserId + " IsLoggedIn:" + FB.IsLoggedIn);
        if (initCallBack != null)
            initCallBack();
    }

    /// <summary>
    /// Pauses game time while the SDK hides the game and sets it back to 1, not to any earlier
    /// value, when the game is shown again.
    /// </summary>
    private void onHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
}
