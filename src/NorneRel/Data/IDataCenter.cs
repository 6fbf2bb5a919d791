/*
 * Central store of data modules that keeps them in local files and on a server. Modules are
 * registered, then saved or loaded one at a time or all together. Push and Pull exchange data with
 * the server and report a bool through their finish events. Changes are queued as
 * IOperationRequest batches, and revision and operation count describe the sync state.
 */
using System;
using System.Collections.Generic;

namespace NorneRel.Data
{
	public interface IDataCenter
	{
		event Action<bool> OnPullFinishEvent;

		event Action<bool> OnPushFinishEvent;

		event Action<bool> OnInitComplete;

		bool HasInitialized { get; }

		IDataCenterExtensionMethods Initialize();

		void Dispose();

		void Register(IDataModule module);

		void Save(IDataModule module);

		void Load(IDataModule module);

		void SaveAll();

		void LoadAll();

		void LoadFromFile();

		void Push();

		void Pull();

		void QueueForBatchPost(IOperationRequest[] module);

		void UpdateKV(IOperationRequest[] module);

		string GetValue(string key);

		IDataModule GetDataModule(string moduleID);

		IEnumerable<IDataModule> GetRegisteredModules();

		int GetRevision();

		int GetOperationCount();

		void Transfer(string fromId);
	}
}
