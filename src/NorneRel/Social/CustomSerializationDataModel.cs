/*
 * Plain serializable mirrors of a leaderboard. Each class has public fields and an empty
 * constructor for deserializers, plus a constructor that copies from the live type.
 * LeaderboardDataModel wraps the attributes the same way Leaderboard does, and
 * LeaderboardAttributeDataModel turns each Participant into a ParticipantDataModel, so a whole
 * Leaderboard converts in one call. LeaderboardAttributes converts the other way.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NorneRel.Social
{
    public class CustomSerializationDataModel
    {
        [System.Serializable]
        public class ParticipantDataModel
        {
            public string ixraRexID;
            public string socialID;
            public string name;
            public int rank;
            public int score;
            public bool isFriend;

            public ParticipantDataModel()
            {

            }

            public ParticipantDataModel(Participant participant)
            {
                ixraRexID = participant.ixraRexID;
                socialID = participant.socialID;
                name = participant.name;
                rank = participant.rank;
                score = participant.score;
                isFriend = participant.isFriend;
            }
        }

        [System.Serializable]
        public class LeaderboardAttributeDataModel
        {
            public int level_id;
            public List<ParticipantDataModel> leaderboard;

            public LeaderboardAttributeDataModel()
            {

            }

            public LeaderboardAttributeDataModel( int levelID, List<Participant> participantList )
            {
                level_id = levelID;
                leaderboard = new List<ParticipantDataModel>();
                // Order is kept, so ranks line up with the source list, and a null participant
                // list throws here.
                for( int i = 0; i < participantList.Count; i++ )
                {
                    leaderboard.Add( new ParticipantDataModel( participantList[i] ) );
                }
            }
        }

        [System.Serializable]
        public class LeaderboardDataModel
        {
            public LeaderboardAttributeDataModel attributes;

            public LeaderboardDataModel()
            {

            }

            public LeaderboardDataModel( Leaderboard leaderboard )
            {
                // Reads LevelID and Rankings, so a Leaderboard built with the parameterless
                // constructor, whose list is still null, fails in the loop above.
                attributes = new LeaderboardAttributeDataModel( leaderboard.LevelID, leaderboard.Rankings );
            }
        }
    }
}
