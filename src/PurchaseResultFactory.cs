/// <summary>
/// Builds PurchaseResult values for success, error and cancel; only the success result carries a
/// gold item, the others leave it at its default.
/// </summary>
public class PurchaseResultFactory
{
  public static PurchaseResult CreateSuccess(IGoldItem goldItem)
  {
    return new PurchaseResult()
    {
      status = PurchaseStatus.SUCCESS,
      goldItem = goldItem
    };
  }

  public static PurchaseResult CreateError()
  {
    return new PurchaseResult()
    {
      status = PurchaseStatus.ERROR
    };
  }

  public static PurchaseResult CreateCanceled()
  {
    return new PurchaseResult()
    {
      status = PurchaseStatus.CANCELED
    };
  }
}
