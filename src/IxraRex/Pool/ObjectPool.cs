using System.Collections.Generic;

namespace IxraRex.Pool
{
	/// <summary>
	/// A pool of at most MaxCount items: items waiting in the pool (AvailableCount) are lent out by
	/// Borrow and come back through Return; InUseCount counts those lent out. Subclasses make new
	/// items when the pool is empty and there is room.
	/// </summary>
	public abstract class ObjectPool<T> where T : class
	{
		protected List<T> poolItems = new List<T>();
		protected List<T> borrowedItems = new List<T>();

		private uint maxCount;

		public ObjectPool(uint max)
		{
			maxCount = max;
		}

		public int AvailableCount
		{
			get { return poolItems.Count; }
		}

		public int InUseCount
		{
			get { return borrowedItems.Count; }
		}

		public uint MaxCount
		{
			get { return maxCount; }
		}

		// lends out a waiting item, or null when none waits
		public virtual T Borrow()
		{
			if (poolItems.Count == 0)
			{
				return null;
			}
			T item = poolItems[0];
			poolItems.RemoveAt(0);
			borrowedItems.Add(item);
			return item;
		}

		public virtual void Return(T item)
		{
			borrowedItems.Remove(item);
			if (!poolItems.Contains(item))
			{
				poolItems.Add(item);
			}
		}

		public virtual void CleanPool()
		{
			poolItems.Clear();
			borrowedItems.Clear();
		}
	}
}
