/*
 * Rebuilds an object of type T from key/value strings, reversing the flattening. For each public
 * field it builds the same root-field key and asks the callback for a string. Primitive strings go
 * through the field type's TypeConverter, and '|'-delimited strings are split into arrays or
 * lists. Dictionaries, ForceParse objects and non-primitive elements are handed to the serializer.
 * Plain nested objects are descended into, and a result is kept only when at least one key
 * returned a value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using UnityEngine;

namespace NorneRel.Data
{
	public class ConvertToObject<T> : DataConverter<T> where T : new()
	{
		private IDataSerializer serializer = DataSerializer.GetSerializer();

		public ConvertToObject(string rootName): base(rootName)
		{
		}

		/// <summary>
		/// Returns default(T) when no key returned a value, or when an exception is thrown anywhere
		/// during parsing; the exception is logged. Callers therefore read default(T) as "nothing
		/// usable stored".
		/// </summary>
		public T Convert(Func<string, string> kvCallback)
		{
			try
			{
				bool hasChange = false;
				T localData = new T();

				foreach(FieldInfo field in fieldArr)
				{
					string valueKey = ConverterUtility.CreateKey(rootName, field.Name);
					// The recursive call comes before the "||" so that it runs for every field.
					// The other order would short-circuit once one field had changed and skip
					// every field after it.
					hasChange = RecursiveUnFlatten(valueKey, field, localData, kvCallback) || hasChange;
				}

				return hasChange ? localData : default(T);
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				return default(T);
			}
		}

		private void ParseField(string key, FieldInfo field, object localData, string value)
		{
			//will have to use value's string value, and field' type to figure out what to convert it to
			var souceTypeConverter = TypeDescriptor.GetConverter(field.FieldType);
			// Converts with the TypeConverter of the field's type, so "42" stored for an int field
			// becomes 42.
			object newVal = souceTypeConverter.ConvertFromString(value);

			field.SetValue(localData, newVal);
		}

		private void ParseArrayField(string key, FieldInfo field, object localData, string value)
		{
			// An empty string becomes a zero-length array, so a stored empty value clears the
			// array field instead of leaving it null.
			string[] splitResult = (string.IsNullOrEmpty(value) ? new string[0] : ConverterUtility.Split(value));

			Type elementType = field.FieldType.GetElementType();

			bool isObjectFlag = !ConverterUtility.IsPrimitive(elementType);
			var converter = TypeDescriptor.GetConverter(elementType);

			Array targetArray = Array.CreateInstance(elementType, splitResult.Length);
			for(int i = 0; i < splitResult.Length; i++)
			{
				object newVal = ParseObject(isObjectFlag, splitResult[i], elementType, converter);

				targetArray.SetValue(newVal, i);
			}

			field.SetValue(localData, targetArray);
		}

		private object ParseObject(bool isObjectFlag, string rawString, Type elementType, TypeConverter converter)
		{
			object deserializedObj;
			if(isObjectFlag)
			{
				// Untyped deserialization is tried first, and its result is kept only when it is
				// assignable to the element type. Otherwise the string is deserialized again with
				// the element type given explicitly.
				deserializedObj = serializer.Deserialize(rawString);

				if(deserializedObj == null || !elementType.IsAssignableFrom(deserializedObj.GetType()))
				{
					deserializedObj = serializer.Deserialize(rawString, elementType);
				}
			}
			else
			{
				deserializedObj = converter.ConvertFromString(rawString);
			}

			return deserializedObj;
		}

		private void ParseListField(string key, FieldInfo field, object localData, string value)
		{
			// An empty string leaves splitResult null, so the list ends up empty but not null.
			string[] splitResult = (string.IsNullOrEmpty(value) ? null : ConverterUtility.Split(value));
			object fieldVal = field.GetValue(localData);

			Type elementType = field.FieldType.GetGenericArguments()[0];

			bool isObjectFlag = !ConverterUtility.IsPrimitive(elementType);
			var converter = TypeDescriptor.GetConverter(elementType);
			// A list the new object already holds is reused and cleared. Otherwise a new instance
			// of the field's declared list type is created.
			IList targetList = fieldVal as IList;
			if(targetList != null)
				targetList.Clear();
			else
				targetList = Activator.CreateInstance(field.FieldType) as IList;
			

			if(splitResult != null)
			{
				for(int i = 0; i < splitResult.Length; i++)
				{
					object newVal = ParseObject(isObjectFlag, splitResult[i], elementType, converter);

					targetList.Add(newVal);
				}
			}

			field.SetValue(localData, targetList);
		}

		private void ParseObjectField(string key, FieldInfo field, object localData, string value)
		{
			Type elementType = field.FieldType;

			bool isObjectFlag = !ConverterUtility.IsPrimitive(elementType);
			var converter = TypeDescriptor.GetConverter(elementType);

			object newVal = ParseObject(isObjectFlag, value, elementType, converter);

			field.SetValue(localData, newVal);
		}

		private bool RecursiveUnFlatten(string key, FieldInfo field, object localData, Func<string, string> kvCallback)
		{
			Type fieldType = field.FieldType;

			ConverterUtility.ConvertType convertType = ConverterUtility.GetConvertType(fieldType);

			bool isForcedObject = false;
			if (convertType == ConverterUtility.ConvertType.OBJECT)
				isForcedObject = field.GetCustomAttributes(typeof(ForceParse), false).Length > 0;

			if (convertType != ConverterUtility.ConvertType.OBJECT || isForcedObject)
			{
				// A null result means the key is absent: the field keeps its default value and
				// counts as unchanged.
				string value = kvCallback(key);

				if(value != null)
				{
					switch(convertType)
					{
					case ConverterUtility.ConvertType.PRIMITIVE:
						// An empty string for a primitive field is skipped without parsing, but it
						// still counts as a change because the method returns true below.
						if(!string.IsNullOrEmpty((value)))
							ParseField(key, field, localData, value);
						break;
					case ConverterUtility.ConvertType.ARRAY:
						ParseArrayField(key, field, localData, value);
						break;
					case ConverterUtility.ConvertType.LIST:
						ParseListField(key, field, localData, value);
						break;
					case ConverterUtility.ConvertType.DICTIONARY:
					case ConverterUtility.ConvertType.OBJECT:
					default:
						ParseObjectField(key, field, localData, value);
						break;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				Type uType = fieldType;
				FieldInfo[] uFieldArr = uType.GetFields();

				object fieldVal = field.GetValue(localData);

				bool hasChange = false;
				// A missing nested object is created so its children can be filled. It is assigned
				// back only if some child changed, so a nested object with no stored keys keeps
				// its original value.
				if(fieldVal == null)
				{
					fieldVal = Activator.CreateInstance(field.FieldType);
				}

				foreach(FieldInfo uField in uFieldArr)
				{
					string uKey = ConverterUtility.CreateKey(key, uField.Name);

					hasChange = RecursiveUnFlatten(uKey, uField, fieldVal, kvCallback) || hasChange;
				}

				if(hasChange)
				{
					field.SetValue(localData, fieldVal);
				}

				return hasChange;
			}
		}
	}
}
