/*
 * Sends Data to the server with a PUT through the backend handler. When the handler calls back,
 * its success flag and body are copied into Successful and Result, and the status code is logged
 * on failure before OnComplete runs.
 */
using UnityEngine;

namespace NorneRel.Data
{
    public class SyncToServerRequest : SyncRequest<SyncToServerRequest>
    {
        public SyncToServerRequest()
        {

        }

        public override void Sync()
        {
            this.BackendHandlerRef
                .MakeBackendRequest(  
                    this.URL,
                    HandleOnBackendRequestCompleted,
                    this.Data,
                    IWWW2_HttpMethod.PUT
                );  
        }
        
        private void HandleOnBackendRequestCompleted(BackendResult result)
        {
            this.Successful = result.Success;
            this.Result = result.Body;

            if(!result.Success)
            {
                Debug.LogError("Sync To Server Failed. Status Code: " + result.StatusCode);
            }

            if(this.OnComplete != null)
            {
                this.OnComplete(this);
            }
        }
    }
}
