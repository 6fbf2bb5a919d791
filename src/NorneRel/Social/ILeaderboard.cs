/*
 * Leaderboard for one level: ranked participants, sorting by ranking type, and participant lookup
 * by social id or by IxrarexID.
 */
using System.Collections.Generic;

namespace NorneRel.Social
{
	public interface ILeaderboard
	{
		int LevelID { get; }
		
		List<Participant> Rankings { get; }
		
		void Sort(Leaderboard.RankingType rankingType = default(Leaderboard.RankingType));
		
		Participant GetParticipantInfo(string socialID);
		
		Participant GetParticipantInfoByIxrarexID(string ixrarexID);
	}
}
