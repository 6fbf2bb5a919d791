/*
 * Wrapper around the social network. Init takes a callback, Login reports a bool and a string, and
 * the helper also fetches friend and invitable-friend lists. It sends gifts, item asks, invites
 * and requests, posts to the activity feed, logs events and loads profile pictures. Request-style
 * calls report a bool, a string and an array of ids to their callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ISocialHelper
{
	bool IsSessionValid { get; }
	bool IsInitialised { get; }
	string AccessToken { get; }
	string SocialUserId { get; }
	void Init(Action callback);
	void Login(Action<bool, string> callback, string[] extraPermissions = null);
	void Logout();
	void GetFriends(Action<bool, FriendDataList> callback);
	void GetInviatableFriends(Action<bool, InvitableFriendList> callback);
	void SendItem(string message, string itemId, string[] to, Action<bool, string, string[]> callback, string title = "");
	void AskItem(string message, string itemId, Action<bool, string, string[]> callback, string title = "");
	void Invite(string message, string[] to, Action<bool, string, string[]> callback, string title);
	void SendRequest(string message, Action<bool, string, string[]> callback, string title = "", string[] to = null, List<object> filters = null, string[] excludesIds = null);
	void DeleteRequest(string requestId);
	void PostActivityFeed(string actionString, Dictionary<string, string> parameters, Action<bool> callback = null);
	void LogEvent(string eventName, Dictionary<string, object> parameters = null, float sum = 0f);
	/// <summary>
	/// This call puts the picture onto a Transform target, while the two calls below hand a Texture
	/// to a callback instead.
	/// </summary>
	void LoadProfilePicture(string socialId, Transform target);
	void GetProfilePictureBySocialId(string socialId, Action<Texture> textureCallback);
	void GetProfilePictureByUrl(string url, Action<Texture> textureCallback);
}
