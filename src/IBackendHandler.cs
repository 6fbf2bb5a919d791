/*
 * Contract for the request layer to the game backend. Init takes the MonoBehaviour that drives
 * requests, the game id, token and version, an optional user identity, and a timeout that defaults
 * to 20. Requests are made by url, optionally with a body given as an IJsonSerializable or a
 * string, an IWWW2_HttpMethod and extra headers, and they report back through a BackendCallback.
 * RequestStarted and RequestStopped pass the url and the method.
 */
using System.Collections;
using UnityEngine;

public interface IBackendHandler
{
	event RequestNotification RequestStarted;
	event RequestNotification RequestStopped;
	bool SimulateFailure { get; set; }
	void Init(MonoBehaviour engine, string gameId, string gameToken, string gameVersion, string userId = null, string userItemId = null, string accessToken = null, float timeout = 20f);
	void MakeBackendRequest(string url, BackendCallback callback);
	void MakeBackendRequest(string url, BackendCallback callback, IJsonSerializable body, IWWW2_HttpMethod httpMethod, Hashtable customHeaders = null);
	void MakeBackendRequest(string url, BackendCallback callback, string body, IWWW2_HttpMethod httpMethod);
	string GetUserID();
	string GetUserItemID();
	bool HasInternetConnectivity();
}
