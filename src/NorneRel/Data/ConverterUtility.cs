/*
 * Shared helpers that sort field types into conversion categories and that build, join and split
 * the strings both converters use. Key parts are joined with '-' and collection items with '|'.
 */
using System;
using System.Collections.Generic;

namespace NorneRel.Data
{
	public class ConverterUtility
	{
		public enum ConvertType
		{
			PRIMITIVE,
			ARRAY,
			LIST,
			DICTIONARY,
			OBJECT
		}


		private const char ARRAY_DELIMITER = '|';
		private const char MEMBER_DELIMITER = '-';

		public ConverterUtility()
		{
			
		}

		/// <summary>
		/// For example, CreateKey("player", "score") gives "player-score".
		/// </summary>
		public static string CreateKey(string root, string name)
		{
			return (root + MEMBER_DELIMITER + name);
		}

		/// <summary>
		/// Joins with '|' in argument order, so ConcatMember("1|2", "3") gives "1|2|3".
		/// </summary>
		public static string ConcatMember(string member, string result)
		{
			return (member + ARRAY_DELIMITER + result);
		}

		public static string[] Split(string value)
		{
			return value.Split(ARRAY_DELIMITER);
		}

		public static bool IsArray(Type type)
		{
			return type.IsArray;
		}

		public static bool IsDictionary(Type type)
		{
			return (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>));
		}

		public static bool IsList(Type type)
		{
			return (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
		}
		/// <summary>
		/// Besides CLR primitive types, string and DateTime count as primitive. Types such as enums
		/// and decimal fail this check.
		/// </summary>
		public static bool IsPrimitive(Type type)
		{
			return (type.IsPrimitive || type.Equals(typeof(string)) || type.Equals(typeof(DateTime)));
		}

		/// <summary>
		/// The checks run in a fixed order and only the exact List&lt;&gt; and Dictionary&lt;,&gt;
		/// definitions match. Any other type, including other generic collections, enums and
		/// decimal, falls through to OBJECT.
		/// </summary>
		public static ConvertType GetConvertType(Type type)
		{
			if (IsPrimitive(type))
			{
				return ConvertType.PRIMITIVE;
			}
			else if (IsArray(type))
			{
				return ConvertType.ARRAY;
			}
			else if (IsList(type))
			{
				return ConvertType.LIST;
			}
			else if (IsDictionary(type))
			{
				return ConvertType.DICTIONARY;
			}
			else
			{
				return ConvertType.OBJECT;
			}
		}
	}
}
