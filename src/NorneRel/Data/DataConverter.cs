/*
 * Base class for both converters. It stores the root name used as the key prefix and reads T's
 * public fields once, at construction.
 */
using System;
using System.Reflection;

namespace NorneRel.Data
{

	public abstract class DataConverter<T> where T : new()
	{
		protected FieldInfo[] fieldArr;
		protected string rootName;

		public DataConverter(string rootName)
		{
			Type type = typeof(T);
			this.rootName = rootName;
			// GetFields() with no binding flags returns public fields only, so private fields are
			// never converted.
			fieldArr = type.GetFields();
		}
	}
}
