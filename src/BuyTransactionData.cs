/*
 * Wraps a buy request made of an item type and either numeric or string item ids, and turns it
 * into JSON. Each constructor fills just one of two private holders, and ToJson serializes
 * whichever one is set with JsonFx. The output has the keys itemType and items whatever the
 * element type.
 */
using JsonFx.Json;

public class BuyTransactionData : IJsonSerializable
{
	private readonly BuyTransactionDataWithNumberValues transactionDataWithNumberValues;
	private readonly BuyTransactionDataWithStringValues transactionDataWithStringValues;

	public BuyTransactionData(string itemType, int[] items)
	{
		transactionDataWithNumberValues = new BuyTransactionDataWithNumberValues(itemType, items);
	}

	public BuyTransactionData(string itemType, string[] items)
	{
		transactionDataWithStringValues = new BuyTransactionDataWithStringValues(itemType, items);
	}

	public string ToJson()
	{
		// Both constructors always create a holder, even when items is null, so one of these two
		// branches returns.
		if (transactionDataWithNumberValues != null) 
		{
			return JsonWriter.Serialize(transactionDataWithNumberValues);
		}

		if (transactionDataWithStringValues != null) 
		{
			return JsonWriter.Serialize(transactionDataWithStringValues);
		}

		// The constructors never reach this line, because each one sets a holder.
		return null;
	}

	/// <summary>
	/// JsonWriter writes the public fields, so the field names here become the JSON keys.
	/// </summary>
	private class BuyTransactionDataWithNumberValues
	{
		public string itemType;
		public int[] items;

		public BuyTransactionDataWithNumberValues(string itemType, int[] items)
		{
			this.itemType = itemType;
			this.items = items;
		}
	}

	private class BuyTransactionDataWithStringValues
	{
		public string itemType;
		public string[] items;

		public BuyTransactionDataWithStringValues(string itemType, string[] items)
		{
			this.items = items;
			this.itemType = itemType;
		}
	}
}
