/*
 * Holds the player's gold balance in memory and routes every change through one checked setter.
 * Completed purchases are matched to registered store items by IAP key and add that item's
 * quantity. Accepted changes are pushed to the synchronizer and announced through OnUpdate.
 * Updates coming from the synchronizer overwrite the balance and are announced without being
 * pushed back. SetGoldSynchronizer must be called before any gold change, since SetGold calls the
 * synchronizer unguarded.
 */
using System;
using System.Collections.Generic;
using NorneRel.Purchase;
namespace NorneRel.Gold
{
    public class GoldManager : IGoldManager
    {
        private IPurchaseManager purchaseManager;
        private List<IItemData> itemDataList;
        private IGoldData goldData;
        private IGoldSynchronizer goldSynchronizer;
        
        public event Action<int> OnUpdate;
        
        public GoldManager(){
            goldData = new GoldData();
            itemDataList = new List<IItemData>();
        }
        #region IGoldManager implementation
        
        public void AddStoreItem (IItemData itemData)
        {
            itemDataList.Add(itemData);
        }
        
        public void AddStoreItemRange (IEnumerable<IItemData> itemDataRange)
        {
            itemDataList.AddRange(itemDataRange);
        }
        
        public void SetPurchaseManager (IPurchaseManager purchaseManager)
        {
            this.purchaseManager = purchaseManager;
            this.purchaseManager.PurchaseComplete += HandlePurchaseComplete;
        }

        public void SetGoldSynchronizer(IGoldSynchronizer synchronizer)
        {
            this.goldSynchronizer = synchronizer;
            this.goldSynchronizer.OnGoldUpdate += HandleOnGoldUpdate;
        }

        private void HandleOnGoldUpdate(IGoldData obj)
        {
            // The synchronizer's value bypasses the non-negative check and Synchronize, so it is
            // not sent straight back.
            goldData.Gold = obj.Gold;

            FireUpdateGold();
        }

        private void FireUpdateGold()
        {
            //Safe fire event
            if (OnUpdate != null)
            {
                OnUpdate(goldData.Gold);
            }
        }
        
        private void HandlePurchaseComplete (string IAPKey)
        {
            // Find returns the first item with the key, so a duplicate key added later never
            // grants gold.
            IItemData findItemData = itemDataList.Find(delegate(IItemData item) {
                return item.IAPKey == IAPKey;
            });
            
            if (findItemData != null)
            {
                //Add gold
                AddGold(findItemData.Quantity);
            }
        }
        
        public void AddGold(int goldAmount)
        {
            SetGold( goldData.Gold + goldAmount);
        }
        
        public void SpendGold(int goldAmount)
        {
            // With 10 gold, spending 15 gives -5, which fails the check; the balance stays 10 and
            // no event fires.
            SetGold( goldData.Gold - goldAmount);
        }

        public void SetGold(int goldAmount)
        {
            if (AssertGold(goldAmount))
            {
                goldData.Gold = goldAmount;
                
                goldSynchronizer.Synchronize(goldData);

                FireUpdateGold();
            }
        }
        
        public int GetGold ()
        {
            return goldData.Gold;
        }
        
        private bool AssertGold(int expectedValue)
        {
            bool isValid = (expectedValue >= 0);
            
            return isValid;
        }
        
        #endregion
    }
}
