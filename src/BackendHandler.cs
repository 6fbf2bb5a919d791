/*
 * Sends requests to the game backend as coroutines and hands each outcome to a callback as a
 * BackendResult. Init must run first, because it stores the MonoBehaviour that runs the
 * coroutines, the identity values sent as headers and the timeout. Every MakeBackendRequest
 * overload starts SendBackendRequest, which builds the request through createWWW2, polls it frame
 * by frame and then fills the result. RequestStarted and RequestStopped bracket each request that
 * was built, and a 401 reply calls PPLSDK.Relogin and withholds the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Net;
using System.Runtime.InteropServices;

public class BackendHandler : IBackendHandler {
	private MonoBehaviour engine;
	private string userId;
	private string userItemId;
	private string accessToken;

	private string gameId;
	private string gameToken;
	private string gameVersion;
	
	private float timeout;
	bool simulateFailure = false;

	public event RequestNotification RequestStarted;
	public event RequestNotification RequestStopped;

    public bool SimulateFailure
	{
		set { simulateFailure = value; }
		get { return simulateFailure; }
	}

	public BackendHandler() {
	}

	/// <summary>
	/// gameId must not be null, since it is lowercased here. The user values and accessToken may
	/// stay null; their headers are then left out and any {0} in a URL is removed.
	/// </summary>
	public void Init(MonoBehaviour engine, string gameId, string gameToken, string gameVersion, string userId = null, string userItemId = null, string accessToken = null, float timeout = 20.0f)
	{
		this.userId = userId;
		this.userItemId = userItemId;
		this.accessToken = accessToken;
		this.engine = engine;
		this.timeout = timeout;

		this.gameId = gameId.ToLower();
		this.gameToken = gameToken;
		this.gameVersion = gameVersion;
	}

	public void MakeBackendRequest(string url, BackendCallback callback)
	{
		engine.StartCoroutine(SendBackendRequest(url, callback, null, IWWW2_HttpMethod.AUTO));
	}

	public void MakeBackendRequest(string url, BackendCallback callback, string body, [Optional] [DefaultParameterValue(IWWW2_HttpMethod.AUTO)] IWWW2_HttpMethod httpMethod)
	{
		engine.StartCoroutine(SendBackendRequest(url, callback, body, httpMethod));
	}
    
	public void MakeBackendRequest(string url, BackendCallback callback, IJsonSerializable body, [Optional] [DefaultParameterValue(IWWW2_HttpMethod.AUTO)] IWWW2_HttpMethod httpMethod, Hashtable customHeaders = null)
	{
		engine.StartCoroutine(SendBackendRequest(url, callback, body != null ? body.ToJson() : null, httpMethod, customHeaders));
	}

	IEnumerator SendBackendRequest(string url, BackendCallback callback, string body, IWWW2_HttpMethod httpMethod, Hashtable customHeaders = null)
	{
		// With SimulateFailure set, every ".com" in the URL is rewritten, so the request goes to a
		// different host.
		if (simulateFailure)
		{
			url = url.Replace(".com", "pooblimau.com");
		}

		float timeElapsed = 0f;

		byte[] payload = null;

		IWWW2 www = null;

		BackendResult result = new BackendResult();

		// Only a FormatException thrown while encoding or building the request is handled here.
		// The callback gets a failed result carrying the exception message, and neither event
		// fires.
		try
		{
			payload = body != null ? Encoding.UTF8.GetBytes(body) : null;

			www = createWWW2(url, payload, httpMethod, customHeaders);
		}
		catch (FormatException e)
		{
			result.Success = false;
            result.Body = e.Message;

            if (callback != null)
            {
                callback(result);
            }

            yield break;
		}

		// Debug builds log the URL, headers and body, with the Authorization and X-Game-Token
		// values masked.
		if(Debug.isDebugBuild)
		{
			var debugString = string.Empty;
			debugString += "url " + www.Url + " ";
			
			foreach (var item in www.Headers)
			{
				string headerValue = (item.Key == "Authorization" || item.Key == "X-Game-Token") ? "***" : item.Value;
				debugString += item.Key + ":" + headerValue + " ";
			}
			debugString += "body: " + body;
			Debug.Log (debugString);
		}
        
		if(RequestStarted != null)
			RequestStarted(www.Url, www.HTTPMethod);

		www.Execute(null);

		// Time.deltaTime is added once per frame. With the default 20-second timeout at 60 frames
		// per second, the loop gives up after about 1200 frames.
		while (!www.IsDone && timeElapsed < timeout)
		{
			timeElapsed += Time.deltaTime;
			yield return null;
		}

        if (www.IsDone)
        {
            result.StatusCode = www.StatusCode;
            // Success needs no error, a non-empty body and status 200 or 201. For example, a 204
            // with an empty body counts as a failure.
            if (string.IsNullOrEmpty(www.Error) && !string.IsNullOrEmpty(www.Text) && ((int)result.StatusCode == 200 || (int)result.StatusCode == 201))
            {
                result.Success = true;
                result.Body = www.Text;
                if (RequestStopped != null)
                    RequestStopped(www.Url, www.HTTPMethod);
            }
            else
            {
                if (isReloginNeeded(www))
                {
                    Debug.LogError("Token Error Code:" + www.XErrorCode + " Relogin");
                    PPLSDK.Relogin();
                }

                result.Success = false;
                // A failed result uses the server's response text and falls back to the error
                // string when that text is empty.
                result.Body = string.IsNullOrEmpty(www.Text) ? www.Error : www.Text;
                
                Debug.LogError("Failed to load " + url + " ERROR:" + www.Error + " BODY:" + www.Text);
            }

        }
        else
        {
            // A timed-out request is reported as 408 and keeps a null Body.
            result.StatusCode = HttpStatusCode.RequestTimeout;
            result.Success = false;
        }

        if (!result.Success && RequestStopped != null)
            RequestStopped(www.Url, www.HTTPMethod);

        // On a 401 the callback is never called; only the Relogin above runs.
        if (callback != null && !isReloginNeeded(www))
        {
            callback(result);
        }
	}

	/// <summary>
	/// Builds the request with the game identity headers and a platform header fixed to
	/// google_play. An Authorization header of the form Token token="..." is added when an access
	/// token is set. Because the method is virtual, a subclass can supply a different IWWW2.
	/// </summary>
	public virtual IWWW2 createWWW2(string url, byte[] payload, IWWW2_HttpMethod httpMethod, Hashtable customHeaders = null)
	{
		url = addUserIdToUrl(url);

		Hashtable headers = new Hashtable();
		
		if(!string.IsNullOrEmpty(gameId))
			headers.Add("X-Game-Id", gameId);
		
		if(!string.IsNullOrEmpty(gameToken))
			headers.Add("X-Game-Token", gameToken);
		
		if(!string.IsNullOrEmpty(gameVersion))
			headers.Add("X-Game-Version", gameVersion);
		
		headers.Add("X-Game-Platform", "google_play");

		string contentType = payload == null ? null : "application/json";

		if(!string.IsNullOrEmpty(accessToken))
		{
			string tokenString = String.Format("Token token=\"{0}\"", accessToken);
			headers.Add("Authorization", tokenString);
		}

		// Custom headers are added last with Hashtable.Add, which throws if a key is already set,
		// such as X-Game-Id.
		if(customHeaders != null)
			foreach(DictionaryEntry entry in customHeaders)
				headers.Add(entry.Key.ToString(), entry.Value.ToString());

		return new WWWLegacy(url, payload, headers, httpMethod, contentType);
	}
	
	public string GetUserID()
	{
		return userId;
	}

	public string GetUserItemID()
	{
		return userItemId;
	}

	public bool HasInternetConnectivity()
	{
		return new NorneRel.BackendHandler().HasInternetConnectivity();
	}

    /// <summary>
    /// True only for a finished request with status 401, so a timeout never triggers a relogin.
    /// </summary>
    private bool isReloginNeeded(IWWW2 www)
    {
        if (www.IsDone == false) return false;

        return www.StatusCode == HttpStatusCode.Unauthorized ;
    }

	/// <summary>
	/// Replaces every {0} with the user ID; for example, /api/v2/users/{0}/messages with user 42
	/// becomes /api/v2/users/42/messages.
	/// </summary>
	private string addUserIdToUrl(string url)
	{
		if(url.Contains("{0}"))
		{
			return url.Replace("{0}", userId);
		}

		return url;
	}
}
