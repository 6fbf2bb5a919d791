/*
 * Holds a value of type T and converts it to and from a string through the shared serializer. Null
 * Data serializes to an empty string. An empty input string calls GenerateDefaultData, which
 * subclasses must override because the base version throws.
 */
using UnityEngine;
using System;

namespace NorneRel.Data
{
	public class DataModelAbstract<T> : IDataModel
	{
		public DataModelAbstract()
		{
			
		}

		public T Data {get;set;}

		public virtual string Serialize()
		{
			if(Data == null)
				return string.Empty;

			IDataSerializer serializer = DataSerializer.GetSerializer();
			return serializer.Serialize(Data);
		}

		public virtual void Deserialize(string dataString)
		{
			// Null and empty input both take this path, so the empty string that Serialize
			// produces for null Data comes back as default data rather than null.
			if(string.IsNullOrEmpty(dataString))
			{
				GenerateDefaultData();
				return;
			}

			IDataSerializer serializer = DataSerializer.GetSerializer();
			Data = serializer.Deserialize<T>(dataString);
		}

		public virtual void GenerateDefaultData()
		{
			throw new System.NotImplementedException();
		}
	}
}
