/*
 * String key-value store in which Add, Set and Deserialize report success as a bool, and GetKeys
 * lists the stored keys.
 */
using System.Collections.Generic;

namespace NorneRel.Data
{
	public interface IKeyValueStorage
	{
		void Dispose();

		bool Add(string key, string value);

		string Get(string key);

		bool Set(string key, string value);

		bool Contains(string key);

		bool Deserialize(Dictionary<string, string> data);

		IEnumerable<string> GetKeys();
	}
}
