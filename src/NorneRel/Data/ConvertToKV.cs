/*
 * Flattens an object of type T into key/value pairs by walking its public fields with reflection
 * and passing each leaf key and value to a callback. Keys join the root name and field names with
 * '-', so a field nested inside a plain object gives a key such as root-child-leaf. Primitive
 * fields pass their raw value. Arrays and lists become one '|'-delimited string. Dictionaries, and
 * object fields marked ForceParse, are serialized whole into a single string.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace NorneRel.Data
{
	public class ConvertToKV<T> : DataConverter<T> where T : new()
	{
		private IDataSerializer serializer = DataSerializer.GetSerializer();

		public ConvertToKV(string rootName): base(rootName)
		{

		}

		public void Convert(T data, Action<string, object> callback)
		{
			// When data is null, a warning is logged and the callback is never called, so no keys
			// are produced.
			if(data == null)
			{
				Debug.LogWarning(string.Format("DataConverter<{0}> | data to flatten is null.", typeof(T).ToString()));
				return;
			}

			foreach(FieldInfo field in fieldArr)
			{
				string valueKey = ConverterUtility.CreateKey(rootName, field.Name);
				RecursiveFlatten(valueKey, field, data, callback);
			}
		}

		private string ObjectToString(object member)
		{
			return serializer.Serialize(member);
		}

		private string ArrayToString(object member)
		{
			string result = string.Empty;
			bool isFirst = true;

			// Each item becomes a string and the strings are joined with '|', so a list {1,2,3}
			// gives "1|2|3" and an empty collection gives an empty string.
			foreach(var item in member as IEnumerable)
			{
				string val;
				//Collections can only contain serializable items
				//A List<string> counts as serializable
				if (item == null || !ConverterUtility.IsPrimitive(item.GetType()))
				{
					val = serializer.Serialize(item);
				}
				else
				{
					val = item.ToString();
				}

				// The first item is assigned without a leading delimiter, so there is no empty
				// entry when the string is split later.
				if(isFirst)
				{
					result = val;
					isFirst = false;
				}
				else
					result = ConverterUtility.ConcatMember(result, val);
			}

			return result;
		}

	    private void RecursiveFlatten(string valueKey, FieldInfo field, object member, Action<string, object> callback)
		{
			Type fieldType = field.FieldType;
			// The ForceParse flag is only used in the OBJECT case below.
			bool isForcedObject = field.GetCustomAttributes(typeof(ForceParse), false).Length > 0;

			ConverterUtility.ConvertType convertType = ConverterUtility.GetConvertType(fieldType);

			switch(convertType)
			{
			case ConverterUtility.ConvertType.PRIMITIVE:
				{
					object val = field.GetValue(member);
					callback(valueKey, val);
					break;
				}
			case ConverterUtility.ConvertType.ARRAY:
			case ConverterUtility.ConvertType.LIST:
				{
					object val = field.GetValue(member);
					// A null collection is reported as null rather than as an empty string,
					// because the reading side treats null as "no value" and an empty string as
					// "empty collection".
					string strVal = (val == null ? null : ArrayToString(val));
					callback(valueKey, strVal);
					break;
				}
			case ConverterUtility.ConvertType.DICTIONARY:
				{
					object val = field.GetValue(member);
					string strVal = ObjectToString(val);
					callback(valueKey, strVal);
					break;
				}
			case ConverterUtility.ConvertType.OBJECT:
				{
					if(isForcedObject)
					{
						object val = field.GetValue(member);
						string strVal = ObjectToString(val);
						callback(valueKey, strVal);
					}
					else
					{
						// An unmarked object is recursed into through the public fields of the
						// field's declared type, and each child key extends the current key.
						Type uType = fieldType;
						FieldInfo[] uFieldArr = uType.GetFields();
						foreach(FieldInfo uField in uFieldArr)
						{
							string uValueKey = ConverterUtility.CreateKey(valueKey, uField.Name);
							// The parent object is read once for each child field. When it is
							// null, each child key is reported with a null value instead of being
							// recursed into.
							object uMember = field.GetValue(member);

							if(uMember != null)
								RecursiveFlatten(uValueKey, uField, uMember, callback);
							else
								callback(uValueKey, null);
						}
					}
					break;
				}
			}
		}
	}
}
