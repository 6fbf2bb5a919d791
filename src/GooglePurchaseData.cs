/*
 * Serializes a Google Play purchase with JsonFx as userItemId, productId, packageName, token and
 * game.
 */
using JsonFx.Json;

internal class GooglePurchaseData : IJsonSerializable
{
    public string userItemId;
    public string productId;
    public string packageName;
    public string token;
	public string game;

    public GooglePurchaseData(string userItemId, string productId, string orderId, string purchaseToken, string gameId)
	{
		this.userItemId = userItemId;
		game = gameId;
		this.productId = productId;
		// The orderId argument is stored here, so the JSON key packageName carries the order id.
		packageName = orderId;
		token = purchaseToken;
	}

    public string ToJson()
	{
		return JsonWriter.Serialize(this);
	}
}
