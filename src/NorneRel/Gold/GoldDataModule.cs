/*
 * Binds gold storage to the data center under the ID "GoldData". It combines the gold model, the
 * higher-value merger, online sync mode and a transfer merger that keeps local data.
 */
using NorneRel.Data;

namespace NorneRel.Gold
{
    public class GoldDataModule : DataModuleAbstract<GoldData>
    {
        public GoldDataModule()
            : base(
                Services.GetService<IDataCenter>(),
                new GoldDataModel(),
                new GoldDataMerger(),
                SyncMode.ONLINE,
                new GoldDataTransferMerger()
            )
        {
        }
        
        public override string GetID()
        { 
            return "GoldData";
        }
    }
}
