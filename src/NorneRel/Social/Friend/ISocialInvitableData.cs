using UnityEngine;

namespace NorneRel.Social.Friend
{
	/// <summary>
	/// A read-only representation of a Facebook Invitable Friend
	/// </summary>
	public interface ISocialInvitableData
	{
		/// <summary>
		/// The friend's name
		/// </summary>
		string SocialName {get;}

		/// <summary>
		/// Holds the profile pic of the user.
		/// </summary>
		/// <value>The profile pic.</value>
		Texture2D ProfilePic {get;}

		/// <summary>
		/// You use this ID to invite your friends.
		/// WARNING: Cannot send any request over this ID.
		/// </summary>
		string SocialInvitationID { get; }
	}
}
