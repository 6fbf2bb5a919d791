/*
 * Groups purchase details for reporting in public fields, which stay writable after construction.
 */
using UnityEngine;

public class ExtraPurchaseData {
	public double amount;
	public int quantity;
	public string currency;
	public string user_id;
	
	/// <summary>
	/// The price argument is stored as amount.
	/// </summary>
	public ExtraPurchaseData(double price, int quanity, string currencyId, string userId){
		this.amount = price;
		this.quantity = quanity;
		this.currency = currencyId;
		this.user_id = userId;
	}
}
