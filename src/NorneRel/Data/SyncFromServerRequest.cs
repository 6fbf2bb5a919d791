/*
 * Fetches data from the server with a GET through the backend handler. Successful and Result come
 * from the backend's reply, and the completion callback runs only once the handler calls back.
 */
using UnityEngine;

namespace NorneRel.Data
{
    public class SyncFromServerRequest : SyncRequest<SyncFromServerRequest>
    {
        public SyncFromServerRequest()
        {

        }

        public override void Sync()
        {
            this.BackendHandlerRef
                .MakeBackendRequest(  
                    this.URL,
                    HandleOnBackendRequestCompleted,
                    this.Data,
                    IWWW2_HttpMethod.GET
                );  
        }

        private void HandleOnBackendRequestCompleted(BackendResult result)
        {
            this.Successful = result.Success;
            // The body is kept in Result even on failure, alongside the logged status code.
            this.Result = result.Body;

            Debug.Log("SYNC FROM SERVER RESULT: " + this.Result);

            if(!this.Successful)
            {
                Debug.LogError("Sync From Server Failed. Status Code: " + result.StatusCode);
            }

            if(this.OnComplete != null)
            {
                this.OnComplete(this);
            }
        }
    }
}
