/*
 * Sends HTTP requests for the account managers. Each MakeBackendRequest overload starts a
 * coroutine on the engine given to Init, so Init must run before any request. The coroutine builds
 * the request with game headers in createWWW2, polls it once per frame until it finishes or times
 * out, and passes a BackendResult to the callback. A 401 response triggers PPLSDK.Relogin and
 * OnUnauthorizedRequest, and the callback is not called. HasInternetConnectivity is a separate
 * synchronous probe.
 */
using System;

using System.Net;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using UnityEngine;

namespace NorneRel
{
	public class BackendHandler : IBackendHandler
	{
        /// <summary>
        /// Differs from WebClient only in setting each request's Timeout to 50000 ms, which is 50
        /// seconds.
        /// </summary>
        public class WebClientInternetCheck : WebClient
        {
            protected override WebRequest GetWebRequest(Uri address) 
            {
                var result = base.GetWebRequest(address);
                result.Timeout = 50000;
                return result;
            }
        }

        public bool SimulateFailure
        {
            get { return simulateFailure; }
            set { simulateFailure = value; }
        }

        public BackendHandler() {}

        public event RequestNotification RequestStarted;
        public event RequestNotification RequestStopped;
        public event Action OnUnauthorizedRequest;

        private MonoBehaviour engine;
        /// <summary>
        /// Set only by Init. userId replaces "{0}" in URLs, and accessToken becomes the
        /// Authorization header when not empty.
        /// </summary>
        private string userId;
        private string userItemId;
        private string accessToken;

        private string gameId;
        private string gameToken;
        private string gameVersion;

        /// <summary>
        /// In seconds. It is compared with the summed Time.deltaTime, not wall-clock time.
        /// </summary>
        private float timeout;

        private bool simulateFailure;

        

        /// <summary>
        /// gameId is lowercased, so "MyGame" is sent as "mygame" in X-Game-Id. gameId must not be
        /// null, because ToLower is called on it.
        /// </summary>
        public void Init(MonoBehaviour engine, 
                         string gameId,
                         string gameToken,
                         string gameVersion,
                         string userId = null, 
                         string userItemId = null, 
                         string accessToken = null, 
                         float timeout = 20.0f)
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
            // Sends no body and lets the request pick its method with AUTO.
            engine.StartCoroutine(SendBackendRequest(url, callback, null, IWWW2_HttpMethod.AUTO));
        }

        public void MakeBackendRequest(string url, BackendCallback callback, string body, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO)
		{
            engine.StartCoroutine(SendBackendRequest(url, callback, body, httpMethod));
        }

        public void MakeBackendRequest(string url, BackendCallback callback, IJsonSerializable body, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO, Hashtable customHeaders = null)
		{
            // The body is serialized here, before the coroutine starts. A null body means no
            // payload.
            engine.StartCoroutine(SendBackendRequest(url, callback, body != null ? body.ToJson() : null, httpMethod, customHeaders));
        }

        /// <summary>
        /// Runs on the calling thread and returns true as soon as a response stream opens. It
        /// probes GAME_SERVER_URL when that is set, or a fixed public URL otherwise. Any exception,
        /// including the 50-second timeout, gives false.
        /// </summary>
        public bool HasInternetConnectivity()
        {
            // GAME_SERVER_URL (e.g. http://127.0.0.1:5000) checks connectivity against that server instead.
            string gameServer = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            try
            {
                using (var client = new WebClientInternetCheck())
                using (client.OpenRead(string.IsNullOrEmpty(gameServer) ? "http://www.google.com" : gameServer))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        private IEnumerator SendBackendRequest(string url, BackendCallback callback, string body, IWWW2_HttpMethod httpMethod, Hashtable customHeaders = null)
        {
            


            // Every ".com" in the URL is rewritten so the request goes to a different host name.
            // URLs without ".com" are unaffected.
            if (simulateFailure)
            {
                url = url.Replace(".com", "pooblimau.com");
            }

            float timeElapsed = 0.0f;

            IWWW2 www = null;
            BackendResult result = new BackendResult();

            // Only FormatException is caught. The callback then gets a failure carrying the
            // message, and the coroutine ends before any network call, without RequestStarted or
            // RequestStopped.
            try
            {
                byte[] payload = !string.IsNullOrEmpty(body) ? Encoding.UTF8.GetBytes(body) : null;
                www = createWWW2(url, payload, httpMethod, customHeaders);
            }
            catch (FormatException e)
            {
                result.Success = false;
                result.Body = e.Message;
                Debug.LogException(e);

                if (callback != null)
                {
                    callback(result);
                }
                yield break;
            }

            if (Debug.isDebugBuild)
            {
                string debugString = string.Empty;

                debugString += "url " + www.Url + " ";

                foreach (KeyValuePair<string, string> item in www.Headers)
                {
                    // The log masks the Authorization and X-Game-Token values but prints every
                    // other header and the body.
                    string headerValue = (item.Key == "Authorization" || item.Key == "X-Game-Token") ? "***" : item.Value;
                    debugString += item.Key + ":" + headerValue + " ";
                }

                debugString += "body: " + body;

                Debug.Log(debugString);
            }

            if (RequestStarted != null)
            {
                RequestStarted(www.Url, www.HTTPMethod);
            }

            www.Execute();

            // Polls once per frame. With the default 20 seconds at 60 frames per second, it waits
            // about 1200 frames.
            while (!www.IsDone && timeElapsed < timeout)
            {
                timeElapsed += Time.deltaTime;
                yield return null;
            }
            

            if (www.IsDone)
            {
                result.StatusCode = www.StatusCode;

                // Success needs no error, non-empty text, and status 200 or 201. A 200 response
                // with an empty body, or any 204, is treated as a failure.
                if (string.IsNullOrEmpty(www.Error) && !string.IsNullOrEmpty(www.Text))
                {
					if ((int) result.StatusCode == 200 || (int)result.StatusCode == 201)
                    {
                        result.Success = true;
                        result.Body = www.Text;

                        if (RequestStopped != null)
                        {
                            RequestStopped(www.Url, www.HTTPMethod);
                        }
                    }
                    else
                    {

                        //this branch is added to handle situation:
                        //user take damage:
                        //if user logout (when user on game), user still get damage from boss and reach 0 hp,
                        //this will cause error showing (failed game over) when user logout 
                        //we will handle this by reloging in to server, so next time logout, our game will act normality.
                        //if re-login needed
                        if (isReloginNeeded(www))
                        {        
                            // A 401 response calls PPLSDK.Relogin here. The callback is then
                            // withheld further down.
                            PPLSDK.Relogin();
                            
                        }

                        result.Success = false;
                        result.Body = string.IsNullOrEmpty(www.Text) ? www.Error : www.Text;

                        Debug.LogError("Failed to load " + url + " ERROR:" + www.Error + " BODY:" + www.Text + " HTTPMethod: " + www.HTTPMethod);
                    }
                }
                else
                {

                    //if re-login needed
                    if (isReloginNeeded(www))
                    {
                        PPLSDK.Relogin();
                        
                    }

                    result.Success = false;
                    result.Body = string.IsNullOrEmpty(www.Text) ? www.Error : www.Text;

                    Debug.LogError("Failed to load " + url + " ERROR:" + www.Error + " BODY:" + www.Text + " HTTPMethod: " + www.HTTPMethod);
                }
            }
            else
            {
                // On timeout the status becomes RequestTimeout (408) and Body stays null.
                result.StatusCode = HttpStatusCode.RequestTimeout;
                result.Success = false;
            }

            // isReloginNeeded is true only for a finished 401 response, so a timeout never raises
            // OnUnauthorizedRequest.
            if (isReloginNeeded(www) && OnUnauthorizedRequest != null)
            {
                OnUnauthorizedRequest();
            }

            // Success raised RequestStopped above, and every failure raises it here, so it fires
            // once per request that reached Execute.
            if (!result.Success && RequestStopped != null)
            {
                RequestStopped(www.Url, www.HTTPMethod);
            }

            // 401 responses never reach the callback. Every other outcome, including a timeout,
            // does.
            if (callback != null && !isReloginNeeded(www))
            {
                callback(result);
            }
        }

        public string GetUserID()
        {
            return userId;
        }

        public string GetUserItemID()
        {
            return userItemId;
        }

        /// <summary>
        /// Used to test whether www request has asked for relogin after counting status codes
        /// </summary>
        /// <returns><c>true</c>, if www is relogin needed, <c>false</c> otherwise.</returns>
        /// <param name="www">Www Request</param>
        private bool isReloginNeeded(IWWW2 www)
        {
         

            // A request that has not finished, as after a timeout, is never treated as
            // unauthorized.
            if (!www.IsDone)
                return false;

            return www.StatusCode == System.Net.HttpStatusCode.Unauthorized; ;
        }

        /// <summary>
        /// Every "{0}" is replaced with userId. When userId is null, string.Replace removes the
        /// placeholder.
        /// </summary>
        private string addUserIdToUrl(string url)
        {
            if (url.Contains("{0}"))
                url = url.Replace("{0}", userId);
            return url;
        }

        /// <summary>
        /// Virtual, so a subclass can supply its own request object. Hashtable.Add throws
        /// ArgumentException on a duplicate key, so customHeaders must not repeat X-Game-Id,
        /// X-Game-Token, X-Game-Version, X-Game-Platform or Authorization.
        /// </summary>
        public virtual IWWW2 createWWW2(string url, byte[] payload, IWWW2_HttpMethod httpMethod, Hashtable customHeaders = null)
        {
            url = addUserIdToUrl(url);

            Hashtable headers = new Hashtable();

            if (!string.IsNullOrEmpty(this.gameId))
            {
                headers.Add("X-Game-Id", gameId);
            }

            if (!string.IsNullOrEmpty(this.gameToken))
            {
                headers.Add("X-Game-Token", gameToken);
            }

            if (!string.IsNullOrEmpty(this.gameVersion))
            {
                headers.Add("X-Game-Version", gameVersion);
            }

            if(customHeaders != null)
            {
                foreach(DictionaryEntry headerEntry in customHeaders)
                {
                    headers.Add(headerEntry.Key.ToString(), headerEntry.Value.ToString());
                }
            }

            headers.Add("X-Game-Platform", "google_play");

            // A JSON content type is set only when a payload exists. GET and AUTO requests without
            // a body send none.
            string mediaType = payload == null ? null : "application/json";

            if(!string.IsNullOrEmpty(this.accessToken))
            {
                // The header value is the word "token" followed by a space and the stored access
                // token.
                string authHeader = "token " + accessToken;
                headers.Add("Authorization", authHeader);
            }

            return new WWWData(url, payload, headers, httpMethod, mediaType);
        }
	}
}
