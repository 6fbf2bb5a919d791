/// <summary>
/// Outcome of one gold purchase: its status and the item bought.
/// </summary>
public struct PurchaseResult
{
	public PurchaseStatus status;
	public IGoldItem goldItem;
}
