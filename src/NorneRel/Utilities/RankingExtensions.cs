/*
 * Ranks a sequence by a key, highest first, and builds each result from the item and its rank.
 * Dense ranking gives equal keys the same rank and leaves no gaps (1, 1, 2); standard ranking gives
 * equal keys the same rank and skips the ranks they share (1, 1, 3).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorneRel.Utilities
{
	public static class RankingExtensions
	{
		public static IEnumerable<TResult> DenseRankByDescending<T, TResult>(this IEnumerable<T> source, Func<T, int> keySelector, Func<T, int, TResult> resultSelector)
		{
			int rank = 0;
			int? previousKey = null;
			foreach (T item in source.OrderByDescending(keySelector))
			{
				int key = keySelector(item);
				if (previousKey != key)
				{
					rank++;
					previousKey = key;
				}
				yield return resultSelector(item, rank);
			}
		}

		public static IEnumerable<TResult> RankByDescending<T, TResult>(this IEnumerable<T> source, Func<T, int> keySelector, Func<T, int, TResult> resultSelector)
		{
			int rank = 0;
			int position = 0;
			int? previousKey = null;
			foreach (T item in source.OrderByDescending(keySelector))
			{
				position++;
				int key = keySelector(item);
				if (previousKey != key)
				{
					rank = position;
					previousKey = key;
				}
				yield return resultSelector(item, rank);
			}
		}
	}
}
