// Stand-in for the Soomla Store SDK (Soomla.Store): the errors StoreInventory throws.
using System;

namespace Soomla.Store
{
    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string lookupBy, string lookupValue)
            : base("Virtual item was not found when searching with " + lookupBy + "=" + lookupValue)
        {
        }
    }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId)
            : base("You tried to buy with itemId: " + itemId + " but you don't have enough funds to buy it.")
        {
        }
    }
}
