/*
 * The data center behind IDataCenter. Modules register by id and are saved and loaded through the
 * sync controller. Their changes become key-value operations that are kept in a local key-value
 * store and queued in batches; Push sends the next batch with the current revision and Pull reads
 * the server copy back into the store and merges every module with it. The revision stays -1
 * while offline, that is until a pull has succeeded, so that modules keep to their files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorneRel.Utilities;
using NorneRel.Utilities.Mono;
using UnityEngine;

namespace NorneRel.Data
{
	public class DataCenter : IDataCenter, IDataCenterExtensionMethods
	{
		private const int OfflineRevision = -1;
		private const int MaxOperationsPerPush = 100;

		public event Action<bool> OnPullFinishEvent;
		public event Action<bool> OnPushFinishEvent;
		public event Action<bool> OnInitComplete;

		private Dictionary<string, IDataModule> modules;
		private IKeyValueStorage keyValueStorage;
		private BatchProcessor<IOperationRequest> batchProcessor;
		private ISyncController syncController;
		private MonoUtility monoUtility;
		private DataTransfer dataTransfer;

		private int revision = OfflineRevision;
		private bool isPushing;
		private bool isPulling;
		private bool isInitialising;

		public DataCenter()
		{
			modules = new Dictionary<string, IDataModule>();
			keyValueStorage = new KeyValueStorage();
			batchProcessor = new BatchProcessor<IOperationRequest>();
			dataTransfer = new DataTransfer(this);
		}

		public bool HasInitialized { get; private set; }

		#region Initialisation

		public IDataCenterExtensionMethods Initialize()
		{
			HasInitialized = false;
			return this;
		}

		public IDataCenterExtensionMethods WithSyncController(ISyncController value)
		{
			if (syncController != null)
			{
				syncController.SyncedToServer -= HandleSyncedToServer;
				syncController.SyncedFromServer -= HandleSyncedFromServer;
			}

			syncController = value;

			if (syncController != null)
			{
				syncController.SetDataCenterReference(this);
				syncController.SyncedToServer += HandleSyncedToServer;
				syncController.SyncedFromServer += HandleSyncedFromServer;
			}

			return this;
		}

		public IDataCenterExtensionMethods WithMonoEngine(MonoUtility value)
		{
			if (monoUtility != null)
			{
				monoUtility.UnregisterCallback(AutoPush);
			}

			monoUtility = value;

			if (monoUtility != null)
			{
				monoUtility.RegisterForRepeatedCallback(AutoPush, ServicesConfig.inst.AutoPushInterval);
			}

			return this;
		}

		public void ProcessInit(bool runOnlineInitProcesses = false)
		{
			// A new init may be for another account: what was synced for the last one is dropped,
			// and the modules read their own files again until a pull succeeds.
			Clear();
			revision = OfflineRevision;
			isPushing = false;
			isPulling = false;

			LoadAll();

			if (runOnlineInitProcesses)
			{
				isInitialising = true;
				Pull();
			}
			else
			{
				CompleteInit(true);
			}
		}

		private void CompleteInit(bool success)
		{
			isInitialising = false;
			HasInitialized = true;

			if (OnInitComplete != null)
			{
				OnInitComplete(success);
			}
		}

		#endregion

		public void Dispose()
		{
			WithSyncController(null);
			WithMonoEngine(null);

			modules.Clear();
			keyValueStorage.Dispose();
			batchProcessor.Dispose();

			OnPullFinishEvent = null;
			OnPushFinishEvent = null;
			OnInitComplete = null;
		}

		/// <summary>
		/// Wipes the key-value store and the queued operations.
		/// </summary>
		public void Clear()
		{
			keyValueStorage.Dispose();
			keyValueStorage = new KeyValueStorage();
			batchProcessor.RemoveAll();
		}

		#region Modules

		public void Register(IDataModule module)
		{
			modules[module.GetID()] = module;
		}

		public void Save(IDataModule module)
		{
			if (syncController == null)
			{
				Debug.LogWarning("DataCenter.Save | '" + module.GetID() + "' not saved: the data center is not initialised yet.");
				module.OnSaveComplete(false);
				return;
			}

			syncController.MakeSaveRequest(module);
		}

		public void Load(IDataModule module)
		{
			if (syncController == null)
			{
				// Loaded again from its file once the data center is initialised.
				module.GenerateDefaultData();
				module.OnLoadComplete(false);
				return;
			}

			syncController.MakeLoadRequest(module);
		}

		public void SaveAll()
		{
			foreach (IDataModule module in modules.Values.ToArray())
			{
				Save(module);
			}
		}

		public void LoadAll()
		{
			foreach (IDataModule module in modules.Values.ToArray())
			{
				Load(module);
			}
		}

		public void LoadFromFile()
		{
			foreach (IDataModule module in modules.Values.ToArray())
			{
				module.LoadFromFile();
			}
		}

		public IDataModule GetDataModule(string moduleID)
		{
			IDataModule module;
			modules.TryGetValue(moduleID, out module);
			return module;
		}

		public IEnumerable<IDataModule> GetRegisteredModules()
		{
			return modules.Values;
		}

		public void Transfer(string fromId)
		{
			dataTransfer.TriggerTransfer(fromId);
			dataTransfer.Transfer(SyncMode.BOTH);
		}

		#endregion

		#region Key-value store and queue

		public void QueueForBatchPost(IOperationRequest[] operations)
		{
			if (operations != null && operations.Length > 0)
			{
				batchProcessor.Add(operations);
			}
		}

		public void UpdateKV(IOperationRequest[] operations)
		{
			if (operations == null)
			{
				return;
			}

			for (int i = 0; i < operations.Length; i++)
			{
				string key = operations[i].GetKey();
				string value = operations[i] is UnsetOperationRequest ? null : operations[i].GetValue();

				if (!keyValueStorage.Set(key, value))
				{
					keyValueStorage.Add(key, value);
				}
			}
		}

		public string GetValue(string key)
		{
			return keyValueStorage.Get(key);
		}

		public int GetRevision()
		{
			return revision;
		}

		public int GetOperationCount()
		{
			return batchProcessor.TotalCount;
		}

		#endregion

		#region Server sync

		public void Push()
		{
			if (isPushing)
			{
				return;
			}

			if (syncController == null || revision == OfflineRevision)
			{
				RaisePushFinish(false);
				return;
			}

			if (batchProcessor.TotalCount <= 0)
			{
				RaisePushFinish(true);
				return;
			}

			IOperationRequest[] batch = batchProcessor.GetNextBatch(MaxOperationsPerPush, true);

			StringBuilder body = new StringBuilder();
			body.Append("{\"revision\":").Append(revision).Append(",\"operations\":[");
			for (int i = 0; i < batch.Length; i++)
			{
				if (i > 0)
				{
					body.Append(",");
				}
				body.Append(batch[i].ToJSONObject().ToString());
			}
			body.Append("]}");

			isPushing = true;
			syncController.SyncToServer(body.ToString());
		}

		public void Pull()
		{
			if (isPulling)
			{
				return;
			}

			if (syncController == null)
			{
				RaisePullFinish(false);
				return;
			}

			isPulling = true;
			syncController.SyncFromServer();
		}

		private void AutoPush()
		{
			if (revision != OfflineRevision && batchProcessor.TotalCount > 0)
			{
				Push();
			}
		}

		private void HandleSyncedToServer(ISyncRequest request)
		{
			isPushing = false;

			DataResponse response = request.Successful ? DataResponse.Create(request.Result) : null;
			bool success = response != null && response.errorBody == null;

			if (success)
			{
				batchProcessor.RemoveLastBatch();
				revision = response.revision;
			}
			else
			{
				Debug.LogWarning("DataCenter.Push | failed: " + request.Result);
			}

			RaisePushFinish(success);
		}

		private void HandleSyncedFromServer(ISyncRequest request)
		{
			isPulling = false;

			DataResponse response = request.Successful ? DataResponse.Create(request.Result) : null;
			bool success = response != null && response.errorBody == null;

			if (success)
			{
				if (response.data != null && response.data.Count > 0)
				{
					keyValueStorage.Deserialize(response.data);
				}
				revision = response.revision;

				foreach (IDataModule module in modules.Values.ToArray())
				{
					module.Merge();
				}
			}
			else
			{
				Debug.LogWarning("DataCenter.Pull | failed: " + request.Result);
			}

			RaisePullFinish(success);

			if (isInitialising)
			{
				CompleteInit(success);
			}
		}

		private void RaisePushFinish(bool success)
		{
			if (OnPushFinishEvent != null)
			{
				OnPushFinishEvent(success);
			}
		}

		private void RaisePullFinish(bool success)
		{
			if (OnPullFinishEvent != null)
			{
				OnPullFinishEvent(success);
			}
		}

		#endregion
	}
}
