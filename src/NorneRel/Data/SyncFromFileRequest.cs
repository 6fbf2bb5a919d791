/*
 * Loads text from local storage, using URL as the file name. Success means the text is non-empty,
 * so an empty file counts as a failed load.
 */
namespace NorneRel.Data
{
    public class SyncFromFileRequest : SyncRequest<SyncFromFileRequest>
    {
        public SyncFromFileRequest()
        {

        }

        public override void Sync()
        {
            this.Result = this.LocalStorageRef.LoadData(this.URL);
            this.Successful = !string.IsNullOrEmpty(this.Result);
            if(this.OnComplete != null)
            {
                this.OnComplete(this);
            }
        }
    }
}
