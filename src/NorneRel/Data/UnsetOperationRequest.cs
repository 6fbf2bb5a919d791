/*
 * Represents removing a key as a JSON object whose "key" is the key and whose "value" is JSON
 * null.
 */
namespace NorneRel.Data
{
    public class UnsetOperationRequest : IOperationRequest
    {
        JSONObject jsonObj = null;
        string key;

        public UnsetOperationRequest(string key)
        {
            jsonObj = JSONObject.Create();
            
            jsonObj.AddField("key", key);
            jsonObj.AddField("value", JSONObject.nullJO);
            this.key = key;
        }

        public string GetKey()
        {
            return key;
        }

        /// <summary>
        /// Returns the four-letter string "null", not a null reference. SetOperationRequest's
        /// GetValue, by contrast, returns null only for a null value.
        /// </summary>
        public string GetValue()
        {
            return "null";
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
            UnsetOperationRequest other = obj as UnsetOperationRequest;
            return jsonObj.Equals(other.jsonObj);
        }
    }
}
