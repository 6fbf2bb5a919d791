/*
 * Default merge policy: Merge delegates to the virtual ProcessMerge, which returns the remote
 * value and falls back to the local one only when the remote value is null. Subclasses override
 * ProcessMerge to change the policy.
 */
using UnityEngine;

namespace NorneRel.Data
{
	public abstract class DataMergerAbstract<T> : IDataMerger<T> where T : new()
	{
		protected DataMergerAbstract()
		{

		}

		public T Merge(T localData, T remoteData)
		{
			return ProcessMerge(localData, remoteData);
		}

		protected virtual T ProcessMerge(T localValue, T remoteValue)
		{
			if(remoteValue == null)
				return localValue;
			else
				return remoteValue;
		}
	}
}
