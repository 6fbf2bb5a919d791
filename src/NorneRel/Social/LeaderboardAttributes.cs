/*
 * Holds a level ID and its participant list, with JsonFx names matching the serialized fields. The
 * second constructor converts the plain data model back, building a new Participant from each
 * entry in order, and a null list in the model throws.
 */
using System.Collections.Generic;

namespace NorneRel.Social 
{
    [System.Serializable]
    public class LeaderboardAttributes
    {
        [JsonFx.Json.JsonName("level_id")]
        public int level_id;

        [JsonFx.Json.JsonName("leaderboard")]
        public List<Participant> leaderboard;

        public LeaderboardAttributes()
        {
        }

        public LeaderboardAttributes( CustomSerializationDataModel.LeaderboardAttributeDataModel deserializedAttributes )
        {
            level_id = deserializedAttributes.level_id;
            leaderboard = new List<Participant>();
            for( int i = 0; i < deserializedAttributes.leaderboard.Count; i++ )
            {
                leaderboard.Add( new Participant( deserializedAttributes.leaderboard[i] ) );
            }
        }
    }
}
