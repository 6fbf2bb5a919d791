/*
 * Pushes a module's changes into the data center. When the revision is not -1, it generates the
 * module's operations, queues them for a batch post and applies them to the key-value store. It
 * reports success either way, so a skipped update at revision -1 still completes as successful.
 */
namespace NorneRel.Data
{
    public class SyncToKVRequest : SyncRequest<SyncToKVRequest>
    {
        public SyncToKVRequest()
        {

        }

        public override void Sync()
        {
            IDataModule module = this.DataCenterRef.GetDataModule(this.ModuleID);
            int currentRevision = this.DataCenterRef.GetRevision();

            //only update kv if online mode
            if(currentRevision != -1)
            {
                IOperationRequest[] operations = module.GenerateOperations();
                this.DataCenterRef.QueueForBatchPost(operations);
                this.DataCenterRef.UpdateKV(operations);
            }
            
            this.Successful = true;
            this.Result = "success";

            if(this.OnComplete != null)
            {
                this.OnComplete(this);
            }
        }
    }
}
