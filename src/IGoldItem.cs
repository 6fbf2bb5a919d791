/// <summary>
/// A bought gold pack: its price, product id, order id and gold amount.
/// </summary>
public interface IGoldItem
{
	double Price { get; }
	string ProductId { get; }
	string OrderId { get; }
	int CurrencyAmount { get; }
}
