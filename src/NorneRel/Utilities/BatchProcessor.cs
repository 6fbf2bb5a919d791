/*
 * Keeps items in arrival order and serves them from the front in batches. Remove drops a given
 * count at once. Alternatively, GetNextBatch with markForRemoval records the batch size, so
 * RemoveLastBatch can later drop exactly those items.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

namespace NorneRel.Utilities
{
	public class BatchProcessor<T>
	{
		private const int defaultBatchRange = 1;

		private int lastBatchCount = -1;

		private List<T> objectPool;

		public BatchProcessor()
		{
			objectPool = new List<T>();
		}

		public int TotalCount
		{
			get { return objectPool.Count; }
		}

		public void Add(T obj)
		{
			objectPool.Add(obj);
		}

		public void Add(T[] objects)
		{
			objectPool.AddRange(objects);
		}

		public void Remove(int range)
		{
			var safeRange = Mathf.Clamp(range, 0, objectPool.Count);
			objectPool.RemoveRange(0, safeRange);
		}

		public void RemoveAll()
		{
			Remove(TotalCount);
		}

		public T[] GetNextBatch(int range = defaultBatchRange, bool markForRemoval = false)
		{
			// The minimum of one is checked before the count, so an empty pool yields an empty
			// array. With five items, GetNextBatch(3, true) returns the first three and records 3.
			var safeRange = Mathf.Clamp(range, defaultBatchRange, objectPool.Count);
			var batchItems = objectPool.Take(safeRange).ToArray();

			if (markForRemoval)
			{
				lastBatchCount = safeRange;
			}

			return batchItems;
		}

		public void RemoveLastBatch()
		{
			if (lastBatchCount < 0)
			{
				return;
			}

			var safeRange = Mathf.Clamp(lastBatchCount, 0, TotalCount);
			objectPool.RemoveRange(0, safeRange);

			lastBatchCount = -1;
		}

		public void Dispose()
		{
			objectPool.Clear();
			objectPool = null;
		}
	}
}
