/*
 * Holds an invitable friend's invitation ID and name and starts loading the picture from the given
 * URL. ProfilePic stays null until the download coroutine finishes, and stays null if the download
 * fails.
 */
using UnityEngine;


namespace NorneRel.Social.Facebook
{
	public class FacebookFriendInviteData
	{
		public string SocialName {get; private set;}
		public Texture2D ProfilePic { get; private set; }
		public string SocialInvitationID { get; private set; }
		public FacebookFriendInviteData(FacebookSocialNetwork socialNetwork, string invitationId, string name, string picUrl)
		{
			SocialInvitationID = invitationId;
			SocialName = name;
			socialNetwork.GetPictureFromUrl(picUrl, (textureData) =>
            {
				ProfilePic = textureData;
			});
		}
	}

}
