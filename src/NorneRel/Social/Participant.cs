/*
 * Immutable leaderboard entry combining a player's ID, social ID, name, rank, score and friend
 * flag, built either from fields or from a deserialized ParticipantDataModel. A default value has
 * a null ixraRexID, which ReconcileRankAndUserData returns for unknown players and which its array
 * overload filters out.
 */
using static NorneRel.Social.CustomSerializationDataModel;

namespace NorneRel.Social
{
	public struct Participant
	{
		public readonly string ixraRexID;
		public readonly string socialID;
		public readonly string name;
		public readonly int rank;
		public readonly int score;
		public readonly bool isFriend;

		public Participant(string ixraRexID, string socialID, string name, int rank, int score, bool isFriend)
		{
			this.ixraRexID = ixraRexID;
			this.socialID = socialID;
			this.name = name;
			this.rank = rank;
			this.score = score;
			this.isFriend = isFriend;
		}


		public Participant(ParticipantDataModel deserializedParticipant)
		{
			ixraRexID 									= deserializedParticipant.ixraRexID;
			socialID									= deserializedParticipant.socialID;
			name 										= deserializedParticipant.name;
			rank 										= deserializedParticipant.rank;
			score 										= deserializedParticipant.score;
			isFriend									= deserializedParticipant.isFriend;
		}
	}
}
