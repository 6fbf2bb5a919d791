/*
 * A purchasable item: its name, quantity, game key, store key, default price and consumable flag.
 */
namespace NorneRel.Purchase
{
	public interface IItemData
	{
		string Name { get; }

		int Quantity { get; }

		string ItemKey { get; }

		string IAPKey { get; }

		double DefaultPrice { get; }

		bool IsConsumable { get; }
	}
}
