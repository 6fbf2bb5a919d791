/*
 * Chooses and runs sync requests. MakeSaveRequest and MakeLoadRequest route a data module to local
 * file storage, to the data center's key-value store, or to both, according to the module's
 * SyncMode. SyncToServer and SyncFromServer move operation data through the backend handler and
 * report through the SyncedToServer and SyncedFromServer events. SetDataCenterReference must be
 * called before any ONLINE or BOTH request: the builders capture the dataCenter field when they
 * build, and the BOTH load callback reads it when it runs. Every request is started with Sync
 * right after it is built.
 */
using System;

namespace NorneRel.Data
{
    public class SyncController : ISyncController
    {
        /// <summary>
        /// Not passed to the constructor; stays null until SetDataCenterReference is called.
        /// </summary>
        IDataCenter dataCenter;
        ILocalStorage localStorage;
        IBackendHandler backendHandler;

        public event Action<ISyncRequest> SyncedToServer;
        public event Action<ISyncRequest> SyncedFromServer;

        public SyncController(ILocalStorage locStorage, IBackendHandler backendHandler)
        {
            this.localStorage = locStorage;
            this.backendHandler = backendHandler;
        }

        /// <summary>
        /// Clears subscribers and references. Afterwards, SyncToServer and SyncFromServer report
        /// failure through SyncFail because backendHandler is null.
        /// </summary>
        public void Dispose()
        {
            SyncedToServer = null;
            SyncedFromServer = null;
            this.dataCenter = null;
            this.localStorage = null;
            this.backendHandler = null;
        }

        public void SetDataCenterReference(IDataCenter dataCenter)
        {
            this.dataCenter = dataCenter;
        }

        public void MakeSaveRequest(IDataModule module)
        {
            // A mode other than OFFLINE, ONLINE or BOTH builds no request, so the module never
            // gets OnSaveComplete.
            SyncMode syncMode = module.GetSyncMode();
            ISyncRequest req = null;

            if(syncMode == SyncMode.OFFLINE)
            {
                // module.Serialize runs now, when the request is built, so the saved text is the
                // module's state at the time of the call.
                req = new SyncToFileRequest.Builder()
                        .WithModuleID(module.GetID())
                        .WithLocalStorageReference(localStorage)
                        .WithURL(module.GetLocalPath())
                        .WithData(module.Serialize())
                        .WithOnCompleteCallback((ISyncRequest request) => {
                            module.OnSaveComplete(request.Successful);
                        })
                        .Build();
            }
            else if(syncMode == SyncMode.ONLINE)
            {
                req = new SyncToKVRequest.Builder()
                        .WithModuleID(module.GetID())
                        .WithDataCenterReference(dataCenter)
                        .WithOnCompleteCallback((ISyncRequest request) => {
                            module.OnSaveComplete(request.Successful);
                        })
                        .Build();
            }
            else if(syncMode == SyncMode.BOTH)
            {
                // BOTH writes the file first and pushes to the key-value store only if the write
                // succeeded. A failed file write reports false without touching the store.
                // Otherwise the store request's result decides the final OnSaveComplete value.
                req = new SyncToFileRequest.Builder()
                        .WithModuleID(module.GetID())
                        .WithLocalStorageReference(localStorage)
                        .WithURL(module.GetLocalPath())
                        .WithData(module.Serialize())
                        .WithOnCompleteCallback((ISyncRequest request) => {
                            if(request.Successful)
                            {
                                ISyncRequest onlineReq = 
                                    new SyncToKVRequest.Builder()
                                            .WithModuleID(module.GetID())
                                            .WithDataCenterReference(dataCenter)
                                            .WithOnCompleteCallback((ISyncRequest request2) => {
                                                module.OnSaveComplete(request2.Successful);
                                            })
                                            .Build();
                                onlineReq.Sync();
                            }
                            else
                            {
                                module.OnSaveComplete(false);
                            }
                        })
                        .Build();
            }

            if(req != null)
            {
                req.Sync();
            }
        }

        public void MakeLoadRequest(IDataModule module)
        {
            SyncMode syncMode = module.GetSyncMode();
            ISyncRequest req = null;

            // OFFLINE: a failed read, meaning an empty or missing file, falls back to
            // GenerateDefaultData. OnLoadComplete still gets false even though the module now
            // holds defaults.
            if(syncMode == SyncMode.OFFLINE)
            {
                req = new SyncFromFileRequest.Builder()
                        .WithModuleID(module.GetID())
                        .WithLocalStorageReference(localStorage)
                        .WithURL(module.GetLocalPath())
                        .WithOnCompleteCallback((ISyncRequest request) => {
                            if(request.Successful)
                            {
                                module.Deserialize(request.Result);
                            }
                            else
                            {
                                module.GenerateDefaultData();
                            }
                            module.OnLoadComplete(request.Successful);
                        })
                        .Build();
            }
            else if(syncMode == SyncMode.ONLINE)
            {
                // SyncFromKVRequest always succeeds, so ONLINE loads always call LoadFromKV and
                // report true.
                req = new SyncFromKVRequest.Builder()
                          .WithModuleID(module.GetID())
                          .WithDataCenterReference(dataCenter)
                          .WithOnCompleteCallback((ISyncRequest request) => {
                                if(request.Successful)
                                {
                                    module.LoadFromKV();
                                }
                                module.OnLoadComplete(request.Successful);
                          })
                          .Build();
            }
            else if(syncMode == SyncMode.BOTH)
            {
                req = new SyncFromFileRequest.Builder()
                        .WithModuleID(module.GetID())
                        .WithLocalStorageReference(localStorage)
                        .WithURL(module.GetLocalPath())
                        .WithOnCompleteCallback((ISyncRequest request) => {
                            // A revision of -1 means no key-value data, the same test
                            // SyncToKVRequest uses to skip updates. In that case the file text or
                            // defaults are used; otherwise the store wins and the file text is
                            // ignored. Completion is true when the read succeeded or a revision
                            // exists. Revision 5 with no file loads from the store and reports
                            // true. Revision -1 with no file generates defaults and reports false.
                            if(this.dataCenter.GetRevision() == -1)
                            {
                                if(request.Successful)
                                {
                                    module.Deserialize(request.Result);
                                }
                                else
                                {
                                    module.GenerateDefaultData();
                                }
                            }
                            else
                            {
                                module.LoadFromKV();
                            }

                            //NOTIFY MODULE OF LOAD COMPLETE
                            module.OnLoadComplete(request.Successful || this.dataCenter.GetRevision() != -1);

                        })
                        .Build();
            }

            if(req != null)
            {
                req.Sync();
            }
        }

        public void SyncToServer(string operations)
        {
            ISyncRequest req = null;
            // Without a backend handler the request becomes a SyncFail carrying the error text in
            // Result. SyncedToServer still fires, synchronously and with Successful false.
            if(backendHandler == null)
            {
                req = new SyncFail.Builder()
                            .WithResult("BackendHandler can't be null when syncing to server.")
                            .WithOnCompleteCallback(OnSyncedToServer)
                            .Build();
            }
            else
            {
                string userDataURL = GetUserDataURL(this.backendHandler.GetUserID());
                // Sends the operations string as the body of a PUT to the user's data URL. The
                // event fires when the backend handler calls back.
                req = new SyncToServerRequest.Builder()
                            .WithBackendHandlerReference(this.backendHandler)
                            .WithURL(userDataURL)
                            .WithData(operations)
                            .WithOnCompleteCallback(OnSyncedToServer)
                            .Build();
            }

            req.Sync();
        }

        public void SyncFromServer()
        {
            ISyncRequest req = null;
            if(backendHandler == null)
            {
                req = new SyncFail.Builder()
                            .WithResult("BackendHandler can't be null when syncing from server.")
                            .WithOnCompleteCallback(OnSyncedFromServer)
                            .Build();
            }
            else
            {
                string userDataURL = GetUserDataURL(this.backendHandler.GetUserID());
                // Same shape as SyncToServer, but a GET carrying the builder's empty default data.
                // The server reply ends up in the request's Result.
                req = new SyncFromServerRequest.Builder()
                            .WithBackendHandlerReference(this.backendHandler)
                            .WithURL(userDataURL)
                            .WithOnCompleteCallback(OnSyncedFromServer)
                            .Build();
            }

            req.Sync();
        }

        /// <summary>
        /// A subclass may override this. The null check skips raising the event when nothing is
        /// subscribed.
        /// </summary>
        protected virtual void OnSyncedToServer(ISyncRequest syncRequest)
        {
            if(SyncedToServer != null)
            {
                SyncedToServer(syncRequest);
            }
        }

        protected virtual void OnSyncedFromServer(ISyncRequest syncRequest)
        {
            if(SyncedFromServer != null)
            {
                SyncedFromServer(syncRequest);
            }
        }

        /// <summary>
        /// Builds base/users/{userID}/{gameName} from ServicesConfig: base B, user 42 and game G
        /// give "B/users/42/G".
        /// </summary>
        private string GetUserDataURL(string userID)
        {
            return string.Format("{0}/users/{1}/{2}",
                            ServicesConfig.inst.GetURL(ServicesConfigData.Server.Datacubes),
                            userID,
                            ServicesConfig.inst.GameName);
        }
    }
}
