/*
 * Does no loading itself. It reports success with Result "success" at once, leaving the actual
 * key-value read to the caller's callback.
 */
namespace NorneRel.Data
{
    public class SyncFromKVRequest : SyncRequest<SyncFromKVRequest>
    {
        public SyncFromKVRequest()
        {

        }

        public override void Sync()
        {
            this.Successful = true;
            this.Result = "success";

            if(this.OnComplete != null)
            {
                this.OnComplete(this);
            }
        }
    }
}
