/*
 * User record whose field names are matched, ignoring case, to the JSON keys LeaderboardsUtil
 * fills in by reflection.
 */
namespace NorneRel.Social
{
	public struct RawSocialData
	{
		public readonly string id;
		public readonly string facebook_id;
		public readonly string facebook_name;

		public RawSocialData(string id, string facebook_id, string facebook_name)
		{
			this.id 									= id;
			this.facebook_id							= facebook_id;
			this.facebook_name							= facebook_name;
		}
	}
}
