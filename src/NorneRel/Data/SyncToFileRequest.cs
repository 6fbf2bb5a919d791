/*
 * Writes Data to local storage under the file name in URL. Result is set to "success" or "fail"
 * from SaveUserData's return value before the callback runs.
 */
namespace NorneRel.Data
{
    public class SyncToFileRequest : SyncRequest<SyncToFileRequest>
    {
        public SyncToFileRequest()
        {

        }

        public override void Sync()
        {
            this.Successful = this.LocalStorageRef.SaveUserData(this.Data, this.URL);
            if(Successful)
                this.Result = "success";
            else
                this.Result = "fail";

            if(this.OnComplete != null)
            {
                this.OnComplete(this);
            }
        }
    }
}
