/*
 * Serializes objects to XML text with XmlSerializer and reads them back, converting between
 * strings and UTF-8 byte streams on each side.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;

namespace NorneRel.Data
{
    public class XMLDataSerializer : IDataSerializer
   {
		public string Serialize(object data)
		{
			string result = null;

			// The serializer is built for the runtime type of data, so data must be non-null and
			// of a type XmlSerializer can handle.
			XmlSerializer xSerializer = new XmlSerializer (data.GetType ());
			MemoryStream mem = new MemoryStream ();
			StreamWriter sw = new StreamWriter (mem, Encoding.UTF8);
			xSerializer.Serialize (sw, data);

			result = UTF8ByteArrayToString (mem.ToArray ());

			return result;
		}

		public object Deserialize(string dataString)
		{
			return null;
		}

		/// <summary>
		/// Any deserialization failure, such as malformed XML or a document that doesn't match
		/// type, is swallowed and returns null.
		/// </summary>
		public object Deserialize(string dataString, System.Type type)
		{
			XmlSerializer deSerializer = new XmlSerializer (type);
			MemoryStream mem = new MemoryStream (StringToUTF8ByteArray (dataString));

			try {
				return deSerializer.Deserialize (CreateSafeReader (mem));
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Like the Type overload, but failures give default(T): null for reference types, zero or
		/// false for value types.
		/// </summary>
		public T Deserialize<T>(string dataString)
		{
			XmlSerializer deSerializer = new XmlSerializer (typeof(T));
			MemoryStream memReader = new MemoryStream (StringToUTF8ByteArray (dataString));

			try {
				return (T)deSerializer.Deserialize (CreateSafeReader (memReader));
			} catch {
				return default(T);
			}
		}

		/// <summary>
		/// Creates a reader that neither processes DTDs nor resolves external resources
		/// </summary>
		private static XmlReader CreateSafeReader(Stream stream) {
			XmlReaderSettings settings = new XmlReaderSettings();
			// With DTDs prohibited, a document containing a DOCTYPE fails to parse and so comes
			// back as null or default.
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			return XmlReader.Create(stream, settings);
		}

		/// <summary>
		/// Convert an array of UTF8 bytes to a string
		/// </summary>
		private static string UTF8ByteArrayToString(byte[] characters) {
			UTF8Encoding encoding = new UTF8Encoding();
			string constructedString = encoding.GetString(characters);
			return (constructedString);
		}

		/// <summary>
		/// Converts the string to UTF8 Byte array and is used in De serialization
		/// </summary>
		private static Byte[] StringToUTF8ByteArray(string xmlString) {
			UTF8Encoding encoding = new UTF8Encoding();
			Byte[] byteArray = encoding.GetBytes(xmlString);
			return byteArray;
		}
    }
}
