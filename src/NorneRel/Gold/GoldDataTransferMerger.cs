/*
 * Merger that always returns the local record, so remote gold data is ignored whenever this merger
 * is used.
 */
using NorneRel.Data;

namespace NorneRel.Gold
{
    public class GoldDataTransferMerger : DataMergerAbstract<GoldData>
    {
        public GoldDataTransferMerger()
            : base()
        { 
        }
        
        protected override GoldData ProcessMerge (GoldData localValue, GoldData remoteValue)
        {
            return localValue;
        }
    }
}
