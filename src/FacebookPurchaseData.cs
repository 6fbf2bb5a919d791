/*
 * Carries a Facebook signed request and serializes itself with JsonFx as an object with one
 * signedRequest field.
 */
using JsonFx.Json;

public class FacebookPurchaseData : IJsonSerializable
{
     public string signedRequest;

    public FacebookPurchaseData(string signedRequest)
	{
		this.signedRequest = signedRequest;
	}

	public string ToJson()
	{
		return JsonWriter.Serialize(this);
	}
}
