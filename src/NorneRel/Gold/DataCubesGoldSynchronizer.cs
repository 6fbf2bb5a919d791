/*
 * Links the gold balance to the data center. On construction it takes the IDataCenter service,
 * builds a GoldDataModule and listens for pull results. After each successful pull, the module's
 * current data is raised through OnGoldUpdate. Synchronize writes a new gold value into that same
 * module data and saves it.
 */
using System;

namespace NorneRel.Gold
{
    public class DataCubesGoldSynchronizer : IGoldSynchronizer
    {
        //DataCubes
        private GoldDataModule goldDataModule;
        
        //IGoldSynchronizer
        public event Action<IGoldData> OnGoldUpdate;
        
        public DataCubesGoldSynchronizer()
        {
            NorneRel.Data.IDataCenter dataCenter = Services.GetService<NorneRel.Data.IDataCenter>();
            goldDataModule = new GoldDataModule();
            
            dataCenter.OnPullFinishEvent += HandleOnPullFinishEvent;
        }
        
        private void HandleOnPullFinishEvent (bool success)
        {
            if (success)
            {
                //Guarantee subscribe
                if (OnGoldUpdate != null)
                {
                    OnGoldUpdate(goldDataModule.Data);
                }
            }
        }
        
        //IGoldSynchronizer
        public void Synchronize(IGoldData goldData)
        {
            goldDataModule.Data.Gold = goldData.Gold;
            goldDataModule.Save();
        }
    }
}
