/// <summary>
/// Server answer to purchase verification; valid is filled from the JSON field of the same name.
/// </summary>
public class PurchaseVerificationResponse
{
	public bool valid;
}
