/*
 * Base for every sync request. A subclass overrides Sync to do its work, set Successful and
 * Result, and then invoke OnComplete. The nested Builder collects settings and creates the
 * concrete subclass through T's parameterless constructor. Because T names the subclass itself,
 * new SyncToFileRequest.Builder() yields a builder whose Build returns a SyncToFileRequest.
 */
using System;

namespace NorneRel.Data
{
    public abstract class SyncRequest<T> : ISyncRequest where T : SyncRequest<T>, new()
    {
        protected SyncRequest()
        {
            
        }

        public bool Successful{ get; protected set; }
        public string Result { get; protected set; }
        public string ModuleID { get; protected set; }
        public Action<ISyncRequest> OnComplete { get; protected set; }

        /// <summary>
        /// Subclasses must override this; calling the base version throws NotSupportedException.
        /// </summary>
        public virtual void Sync()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Settings read only by subclasses, and which ones matter depends on the subclass. File
        /// requests use LocalStorageRef and URL; server requests use BackendHandlerRef.
        /// </summary>
        protected string URL { get; set; }
        protected string Data { get; set; }
        protected IDataCenter DataCenterRef { get; set; }
        protected ILocalStorage LocalStorageRef { get; set; }
        protected IBackendHandler BackendHandlerRef { get; set; }

        public class Builder
        {
            /// <summary>
            /// Unset strings default to empty and references to null. A request built without
            /// WithLocalStorageReference, for example, gets a null LocalStorageRef.
            /// </summary>
            private string moduleID = string.Empty;
            private string url = string.Empty;
            private string data = string.Empty;
            private Action<ISyncRequest> onComplete;
            private IDataCenter dataCenter;
            private ILocalStorage localStorage;
            private IBackendHandler backendHandler;
            private string result = string.Empty;

            public Builder()
            {

            }

            public SyncRequest<T>.Builder WithModuleID(string value)
            {
                moduleID = value;
                return this;
            }

            public SyncRequest<T>.Builder WithURL(string value)
            {
                url = value;
                return this;
            }

            public SyncRequest<T>.Builder WithData(string value)
            {
                data = value;
                return this;
            }

            public SyncRequest<T>.Builder WithOnCompleteCallback(Action<ISyncRequest> value)
            {
                onComplete = value;
                return this;
            }

            public SyncRequest<T>.Builder WithDataCenterReference(IDataCenter value)
            {
                dataCenter = value;
                return this;
            }

            public SyncRequest<T>.Builder WithLocalStorageReference(ILocalStorage value)
            {
                localStorage = value;
                return this;
            }


            public SyncRequest<T>.Builder WithBackendHandlerReference(IBackendHandler value)
            {
                backendHandler = value;
                return this;
            }

            public SyncRequest<T>.Builder WithResult(string value)
            {
                result = value;
                return this;
            }

            /// <summary>
            /// Each Build makes a new T and copies every setting into it. The builder keeps its
            /// values, so building twice yields two requests with the same settings. Result is
            /// pre-filled from WithResult; SyncFail passes it on, while other subclasses overwrite
            /// it.
            /// </summary>
            public ISyncRequest Build()
            {
                SyncRequest<T> sr = new T();
                sr.ModuleID = this.moduleID;
                sr.URL = this.url;
                sr.Data = this.data;
                sr.OnComplete = this.onComplete;
                sr.DataCenterRef = this.dataCenter;
                sr.LocalStorageRef = this.localStorage;
                sr.BackendHandlerRef = this.backendHandler;
                sr.Result = this.result;
                return sr;
            }
        }
    }
}
