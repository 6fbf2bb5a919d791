/*
 * Supplies the default gold record, a fresh GoldData holding zero gold, and assigns it to the
 * model's Data.
 */
using NorneRel.Data;

namespace NorneRel.Gold
{
    public class GoldDataModel : DataModelAbstract<GoldData>  
    {
        public GoldDataModel() : base() { }
        
        public override void GenerateDefaultData()
        {
            Data = new GoldData();
            
            Data.Gold = 0;
        }
    }
}
