/*
 * A sync request that always fails at once, handing any WithResult text to the callback as Result.
 */
namespace NorneRel.Data
{
    public class SyncFail : SyncRequest<SyncFail>
    {
        public SyncFail()
        {

        }

        public override void Sync()
        {
            this.Successful = false;
            if(this.OnComplete != null)
            {
                this.OnComplete(this);
            }
        }
    }
}
