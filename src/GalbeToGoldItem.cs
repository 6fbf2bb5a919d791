/*
 * Holds one currency purchase behind IGoldItem. The constructor sets every value once, and the
 * private setters stop callers from changing them afterwards.
 */
using UnityEngine;

public class GalbeToGoldItem : IGoldItem
{
	#region Public methods.
	
	/// <summary>
	/// The argument order differs from the property order: the currency amount comes first and the
	/// price last.
	/// </summary>
	public GalbeToGoldItem( int currencyAmount, string productId, string orderId, string purchaseToken, double price)
	{
		Price = price;
		ProductId = productId;
		OrderId = orderId;
		PurchaseToken = purchaseToken;
		CurrencyAmount = currencyAmount;
	}
	
	#endregion
	
	#region Public properties.

	public int CurrencyAmount { get; private set; }
	public string ProductId { get; private set; }
	public string OrderId { get; private set; }
	public string PurchaseToken { get; private set; }
	public double Price { get; private set; }
	
	#endregion
}
