/*
 * Serializable leaderboard whose data lives in one LeaderboardAttributes object, named
 * "attributes" for JsonFx. The constructors differ in how the participant list starts: the
 * parameterless one leaves it null, the level-ID one gives an empty list, and the array one copies
 * the array. Sort rebuilds every participant with a new rank in descending score order, and the
 * two lookups scan the list linearly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using NorneRel.Utilities;

namespace NorneRel.Social
{
    [System.Serializable]
    public class Leaderboard : ILeaderboard
    {
        [JsonFx.Json.JsonName("attributes")]
        public LeaderboardAttributes attributes;

        public Leaderboard()
        {
            attributes = new LeaderboardAttributes();
        }

        public Leaderboard(LeaderboardAttributes data)
        {
            attributes = data;
        }

        /// <summary>
        /// Runs this() first so attributes exists before its fields are set.
        /// </summary>
        public Leaderboard( int levelID ) : this()
        {
            attributes.level_id = levelID;
            attributes.leaderboard = new List<Participant>();
        }

        public Leaderboard(int levelID, Participant[] participantsList) : this()
        {
            attributes.level_id = levelID;
            attributes.leaderboard = new List<Participant>(participantsList);
        }

        public int LevelID
        {
            get { return attributes.level_id; }
        }

        /// <summary>
        /// Returns the live list, so changes made through it affect this leaderboard. Sort replaces
        /// the list with a new one, so references taken before a Sort stop tracking it.
        /// </summary>
        public List<Participant> Rankings
        {
            get { return attributes.leaderboard; }
        }

        public enum RankingType
        {
            Dense,
            Standard
        }

        public void Sort(RankingType ranktingType = RankingType.Dense)
        {
            if (ranktingType == RankingType.Dense)
            {
                // Each participant is recreated with the rank from the helper and all other fields
                // copied over. Dense is used when no type is given.
                attributes.leaderboard = attributes.leaderboard.DenseRankByDescending(p => p.score, (p, updatedRank) => new Participant(p.ixraRexID, p.socialID, p.name, updatedRank, p.score, p.isFriend)).ToList();
            }
            else if (ranktingType == RankingType.Standard)
            {
                attributes.leaderboard = attributes.leaderboard.RankByDescending(p => p.score, (p, updatedRank) => new Participant(p.ixraRexID, p.socialID, p.name, updatedRank, p.score, p.isFriend)).ToList();
            }
        }

        public Participant GetParticipantInfo( string socialID )
        {
            // The first match wins if IDs repeat. With no match, a warning is logged and
            // default(Participant) is returned, so callers must check for it.
            for( int i = 0; i < attributes.leaderboard.Count; i++ )
            {
                Participant p = attributes.leaderboard[i];
                if( p.socialID == socialID )
                {
                    return p;
                }
            }

            Debug.LogWarning( "Leaderboard.GetParticipantInfo | Could not find participant with social id '" + socialID + "'" );

            return default( Participant );
        }
        
        public Participant GetParticipantInfoByIxrarexID( string ixrarexID )
        {
            for( int i = 0; i < attributes.leaderboard.Count; i++ )
            {
                Participant p = attributes.leaderboard[i];
                if( p.ixraRexID == ixrarexID )
                {
                    return p;
                }
            }

            Debug.LogWarning( "Leaderboard.GetParticipantInfoByIxrarexID | Could not find participant with Ixrarex ID '" + ixrarexID + "'" );

            return default( Participant );
        }
    }
}
