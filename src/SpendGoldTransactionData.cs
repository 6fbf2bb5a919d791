/*
 * Serializes a gold spend with JsonFx as its amount and reason.
 */
using JsonFx.Json;

public class SpendGoldTransactionData : IJsonSerializable
{
	public int amount;
	public string reason;

	public SpendGoldTransactionData(int amount, string reason)
	{
		this.amount = amount;
		this.reason = reason;
	}

    public string ToJson()
	{
		return JsonWriter.Serialize(this);
	}
}
