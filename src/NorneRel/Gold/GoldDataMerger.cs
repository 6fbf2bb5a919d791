/*
 * Settles local against remote gold data by keeping the richer record. A null side yields the
 * other; otherwise the higher Gold wins, with ties going to remote. For example, local 50 against
 * remote 30 keeps local.
 */
using NorneRel.Data;

namespace NorneRel.Gold
{
    public class GoldDataMerger : DataMergerAbstract<GoldData>
    {
        public GoldDataMerger()
            : base()
        { 
        }
        
        protected override GoldData ProcessMerge (GoldData localValue, GoldData remoteValue)
        {
            if (localValue == null)
            {
                return remoteValue;
            }
            if (remoteValue == null)
            {
                return localValue;
            }
            
            if (localValue.Gold > remoteValue.Gold)
            {
                return localValue;
            }
            else
            {
                return remoteValue;
            }
        }
    }
}
