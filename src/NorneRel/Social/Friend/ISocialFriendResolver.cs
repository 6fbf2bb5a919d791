/*
 * Splits friend handling into two parts. A resolver fetches friends and invitable friends from
 * Facebook and reports each fetch through a paired completed or failed event. A store keeps the
 * fetched lists and looks friends up by ID. GetFriendsData and GetInvitableFriendsData return
 * void, so results arrive only through the events, and callers should subscribe before starting a
 * fetch.
 */
using System;

namespace NorneRel.Social.Friend
{
	/// <summary>
	/// The two lists are fetched independently, each with its own completed and failed event. A
	/// failure on the friends list therefore says nothing about the invitable list, and the reverse
	/// also holds. InviteFriends expects the SocialInvitationID values exposed by
	/// ISocialInvitableData, not the SocialID values from ISocialFriendData.
	/// </summary>
	public interface ISocialFriendResolver
	{
		/// <summary>
		/// Called when we have successfully attained all available 
		/// Facebook friend's data
		/// </summary>
		event Action<ISocialFriendData[]> GetFriendsDataCompleted;

		/// <summary>
		/// Called when we could not attain any Facebook friend's data
		/// </summary>
		event Action GetFriendsDataFailed;

		/// <summary>
		/// Called when we successfully attained all available invitable 
		/// Facebook friend's data.
		/// </summary>
		event Action<ISocialInvitableData[]> GetInvitiableFriendsDataCompleted;

		/// <summary>
		/// Called when we could not attain any invitable Facebook friends's data
		/// </summary>
		event Action GetInvitiableFriendsDataFailed;

		/// <summary>
		/// Gets the facebook friends data by initiating an API call 
		/// to Facebook
		/// </summary>
		void GetFriendsData();

		/// <summary>
		/// Gets the invitable facebook friends data by initiating an API call 
		/// to Facebook
		/// </summary>
		void GetInvitableFriendsData();

		/// <summary>
		/// Invite a list of users to your app. If that is done successfully, 
		/// Facebook will reward the user by letting the user invoke request 
		/// dialog a few more times. Each invitation will present the user a 
		/// call to action button to join your app.
		/// If this method succeed, Facebook will reward you the player by letting
		/// the user invoke the request dialog a few more times. Each inivitation will
		/// present the user with a call to action button to join your app.
		/// </summary>
		/// <param name="message">Message body.</param>
		/// <param name="invitableFriends">Invitable Friend IDs</param>
		/// <param name="title">Title of the dialog box</param>
		void InviteFriends (string message, string[] invitableFriends, string title);
	}

	/// <summary>
	/// The list getters return copies, so callers can change the returned arrays without affecting
	/// what the store holds. Refresh asks the social API again, which can change what later
	/// GetFriendBySocialId, GetFriendList and GetInvitableList calls return.
	/// </summary>
	public interface ISocialFriendStore
	{
		/// <summary>
		/// Calls the underlying social API again for the 
		/// Friends and Invitable Friends lists
		/// </summary>
		void Refresh();

		/// <summary>
		/// Gets a read-only version of a Social Friend 
		/// by their Player ID
		/// </summary>
		ISocialFriendData GetFriendBySocialId(string socialId);

		/// <summary>
		/// Retrieves a copy of the stored friends ID array
		/// </summary>
		/// <returns>The friend list.</returns>
		ISocialFriendData[] GetFriendList();

		/// <summary>
		/// Retrieves a copy of the stored invitable friends ID array
		/// </summary>
		/// <returns>The invitable list.</returns>
		ISocialInvitableData[] GetInvitableList();
	}
}
