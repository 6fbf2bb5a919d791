namespace NorneRel.Purchase
{
    public class ItemData : IItemData
    {
        public ItemData(string name, string itemKey, string iapKey, int quantity, double defaultPrice, bool isConsumable)
        {
            Name = name;
            ItemKey = itemKey;
            IAPKey = iapKey;
            Quantity = quantity;
            DefaultPrice = defaultPrice;
            IsConsumable = isConsumable;
        }
        
        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// The quantity.
        /// </summary>
        public int Quantity
        {
            get;
            private set;
        }

        /// <summary>
        /// Used for distinguishing items in backend
        /// </summary>
        /// <value>The item key.</value>
        public string ItemKey
        {
            get;
            private set;
        }

        /// <summary>
        /// Used for purchasing items in iap store
        /// </summary>
        /// <value>The iap key.</value>
        public string IAPKey
        {
            get;
            private set;
        }

        /// <summary>
        /// The price in USD.
        /// </summary>
        public double DefaultPrice
        {
            get;
            private set;
        }

        /// <summary>
        /// Whether the product can be purchased multiple times
        /// </summary>
        /// <value>true or false</value>
        public bool IsConsumable
        {
            get;
            private set;
        }
    }
}
