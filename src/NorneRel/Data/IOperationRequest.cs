/*
 * A key-value operation that can be written out as a JSONObject.
 */
namespace NorneRel.Data
{
	public interface IOperationRequest
	{
		string GetKey();

		string GetValue();

		JSONObject ToJSONObject();
	}
}
