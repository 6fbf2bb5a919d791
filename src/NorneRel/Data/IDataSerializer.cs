/*
 * Converts objects to strings and back, as object, by Type or generically.
 */
using System;

namespace NorneRel.Data
{
	public interface IDataSerializer
	{
		string Serialize(object data);

		object Deserialize(string dataString);

		object Deserialize(string dataString, Type type);

		T Deserialize<T>(string dataString);
	}
}
