/*
 * Immutable pair of a request ID and the friend IDs it went to, built from the dialog results in
 * FacebookSocialNetwork.
 */
using UnityEngine;

namespace NorneRel.Social.Facebook
{
	public class FacebookRequestResult
	{
		public string RequestId {get; private set;}
		public string[] FriendIds {get; private set;}
		public FacebookRequestResult(string requestId, string[] friendIds)
		{
			RequestId = requestId;
			FriendIds = friendIds;
		}
		
		
	}
}
