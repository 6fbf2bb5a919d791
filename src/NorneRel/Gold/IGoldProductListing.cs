/*
 * Contract that maps a store product ID to an int gold amount.
 */
namespace NorneRel.Gold
{
    public interface IGoldProductListing
    {
        int GetGoldFromProductId(string productId);
    }
}
