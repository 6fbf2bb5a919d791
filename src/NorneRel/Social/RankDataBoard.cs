/*
 * Pairs a level ID with its rankings list, stored by reference; a default value has a null list.
 */
using System.Collections.Generic;

using UnityEngine;

namespace NorneRel.Social
{
	public struct RankDataBoard
	{
		public readonly int level_id;
		public readonly List<RankData> rankings;

		public RankDataBoard(int levelID, List<RankData> rankingsList)
		{
			level_id									= levelID;
			rankings									= rankingsList;
		}
	}
}
