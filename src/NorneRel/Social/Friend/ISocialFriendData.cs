using UnityEngine;

namespace NorneRel.Social.Friend
{
	/// <summary>
	/// A read-only representation of a Facebook Friend
	/// </summary>
	public interface ISocialFriendData 
	{
		/// <summary>
		/// The Friend's Player ID
		/// </summary>
		string SocialID{ get; }

		/// <summary>
		/// The Friend's name
		/// </summary>
		string SocialName{ get; }

		/// <summary>
		/// Holds the profile pic of the user.
		/// </summary>
		/// <value>The profile pic.</value>
		Texture2D ProfilePic {get;}
	}
}
