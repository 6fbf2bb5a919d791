/*
 * Holds a friend's ID and name and asks the network for the profile picture. ProfilePic stays null
 * until that callback runs, which can happen inside the constructor when a cached picture exists.
 */
using UnityEngine;

namespace NorneRel.Social.Facebook
{
	public class FacebookFriendData 
	{
		public string SocialID {get; private set;}
		public string SocialName {get; private set;}
		public Texture2D ProfilePic { get; private set; }

		public FacebookFriendData(FacebookSocialNetwork socialNetwork, string socialId, string socialName)
		{
			SocialID = socialId;
			SocialName = socialName;
			socialNetwork.GetAccountProfilePicture(socialId, (textureData) =>
			{
				ProfilePic = textureData;
			});


		}
	}
}
