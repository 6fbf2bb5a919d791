/*
 * Key/value store that fills itself from a dictionary, overwriting keys it already holds and
 * adding the ones it lacks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NorneRel.Data
{
	public class KeyValueStorage : KeyValueStorageAbstract
	{
		public KeyValueStorage() : base()
		{
			
		}

		public override bool Deserialize(Dictionary<string, string> data)
		{
			// Null or empty input logs a warning and returns false, leaving the stored entries
			// unchanged.
			if(data != null && data.Count > 0)
			{
				foreach(var kvp in data)
				{
					// Set returns false for unknown keys, which are then added.
					if(!Set(kvp.Key, kvp.Value))
					{
						Add(kvp.Key, kvp.Value);
					}
				}

				return true;
			}
			else
			{
				Debug.LogWarning("KeyValueStorage.deserialize | Something went wrong with deserializing");
				return false;
			}
		}
	}
}
