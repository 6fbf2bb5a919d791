/*
 * String-to-string store backed by a dictionary, with guarded operations. Add refuses duplicate
 * keys, Set refuses unknown keys, and Get returns null for a missing key. Deserialize must be
 * overridden because the base version throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorneRel.Data
{
	public abstract class KeyValueStorageAbstract : IKeyValueStorage
	{
		protected Dictionary<string, string> kvDataStore;

		protected string delimiter = "-";

		public KeyValueStorageAbstract()
		{
			kvDataStore = new Dictionary<string, string>();
		}

		/// <summary>
		/// After Dispose the dictionary is null, so any later call on this instance throws
		/// NullReferenceException.
		/// </summary>
		public virtual void Dispose()
		{
			if(kvDataStore != null)
				kvDataStore.Clear();

			kvDataStore = null;
		}

		public virtual bool Add(string key, string value)
		{
			if(Contains(key))
			{
				Debug.LogWarning("KeyValueStorageAbstract.add | Key '" + key + "' already exists");
				return false;
			}

			kvDataStore.Add(key, value);

			return true;
		}

		public virtual string Get(string key)
		{
			if(Contains(key))
			{
				// A stored null value and a missing key both come back as null, so Contains is
				// needed to tell them apart.
				return kvDataStore[key];
			}

			return null;
		}

		public virtual bool Set(string key, string value)
		{
			if(!Contains(key))
			{
				return false;
			}

			kvDataStore[key] = value;

			return true;
		}

		public virtual bool Contains(string key)
		{
			return kvDataStore.ContainsKey(key);
		}

		public virtual bool Deserialize(Dictionary<string, string> data)
		{
			throw new System.NotImplementedException();
		}

		public IEnumerable<string> GetKeys()
		{
			// Returns the dictionary's live key collection, so adding or removing keys while
			// enumerating it throws InvalidOperationException.
			return kvDataStore.Keys;
		}
	}
}
