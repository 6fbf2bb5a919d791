/*
 * Represents one "set this key to this value" change as a JSON object with "key" and "value"
 * fields. It also keeps the key and raw value for GetKey and GetValue.
 */
using System;
using UnityEngine;

namespace NorneRel.Data
{
	public class SetOperationRequest : IOperationRequest
	{
		JSONObject jsonObj;
        string key;
        object value;

		/// <summary>
		/// The runtime type picks the overload, so strings, ints, bools and floats keep their JSON
		/// type. Any other type, such as a double 3.5 or a long, is stored as its ToString text,
		/// e.g. "3.5". value must be non-null because the fallback calls ToString; DataOperations
		/// only builds this for non-null values.
		/// </summary>
		public SetOperationRequest(string key, object value)
        {
            if(value is string)
            {
                Set(key, (string)value);
            }
            else if(value is int)
            {
                Set(key, (int)value);
            }
            else if(value is bool)
            {
                Set(key, (bool)value);
            }
            else if(value is float)
            {
                Set(key, (float)value);
            }
            else
            {
                Set(key, value.ToString());
            }
        }

        void Set(string key, string value)
        {
            // Each overload makes a new JSONObject, so only the single Set call made by the
            // constructor shapes the request.
            jsonObj = JSONObject.Create();
            this.key = key;
            this.value = value;

            jsonObj.AddField("key", key);
            jsonObj.AddField("value", value);
        }

        void Set(string key, int value)
        {
            jsonObj = JSONObject.Create();
            this.key = key;
            this.value = value;

            jsonObj.AddField("key", key);
            jsonObj.AddField("value", value);
        }

        void Set(string key, bool value)
        {
            jsonObj = JSONObject.Create();
            this.key = key;
            this.value = value;

            jsonObj.AddField("key", key);
            jsonObj.AddField("value", value);
        }

        void Set(string key, float value)
        {
            jsonObj = JSONObject.Create();
            this.key = key;
            this.value = value;

            jsonObj.AddField("key", key);
            jsonObj.AddField("value", value);
        }

        public string GetKey()
        {
            return key;
        }

        /// <summary>
        /// Text form of the stored value: int 12 gives "12".
        /// </summary>
        public string GetValue()
        {
            return value != null ? value.ToString() : null;
        }

        public JSONObject ToJSONObject()
		{
			return jsonObj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			SetOperationRequest other = obj as SetOperationRequest;
            return jsonObj.Equals(other.jsonObj);
		}
	}
}
