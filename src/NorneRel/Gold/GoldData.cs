/*
 * Plain holder for a gold amount, used as the stored and merged gold record.
 */
namespace NorneRel.Gold
{
    public class GoldData : IGoldData
    {
        public GoldData()
        { 
            
        }
        
        public int Gold{get; set;}
    }
}
