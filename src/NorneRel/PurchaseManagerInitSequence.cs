/*
 * Sets up purchasing as a sequence step. The purchase services are fetched when the step is
 * constructed. When it runs with a backend handler registered, it generates the item list,
 * attaches the verifier, initialises the purchase manager and gives the verification batcher the
 * backend. The step ends with success on the manager's InitComplete and with failure on
 * InitFailed.
 */
using System.Collections.Generic;
using NorneRel.Purchase;
using NorneRel;

namespace NorneRel
{
    public class PurchaseManagerInitSequence : SequenceHandler
    {
        private IPurchaseManager purchaseManager;
        private IPurchaseSystem purchaseSystem;
        private IPurchaseVerifier purchaseVerifier;
        private IPurchaseVerificationBatcher purchaseBatcher;
        private IItemDataGenerator itemGenerator;
        
        public PurchaseManagerInitSequence()
        {
            // Services are resolved at construction, so they must be registered before this step
            // is created, not just before it runs.
            purchaseManager = Services.GetService<IPurchaseManager>();
            purchaseSystem  = Services.GetService<IPurchaseSystem>();
            purchaseVerifier = Services.GetService<IPurchaseVerifier>();
            purchaseBatcher = Services.GetService<IPurchaseVerificationBatcher>();
            itemGenerator   = Services.GetService<IItemDataGenerator>();
        }
        
        public override void HandleSequence(SequenceInfo info)
        {
            base.HandleSequence(info);
            IBackendHandler backendHandler = Services.GetService<IBackendHandler>();
            
            if (backendHandler != null)
            {
                List<IItemData> itemList = itemGenerator.GenerateItemList();
                
                purchaseSystem.SetPurchaseVerifier(purchaseVerifier);
                
                purchaseManager.Init(purchaseSystem, itemList);
                purchaseManager.InitFailed += HandleFail;
                
                purchaseManager.InitComplete += HandleInitComplete;
                purchaseBatcher.Init(backendHandler);
            }
            
        }
        
        private void HandleInitComplete()
        {
            EndSequence (true);
        }
        
        public void HandleFail(){
            EndSequence (false);
        }
    }
}
