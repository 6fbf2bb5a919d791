/*
 * Carries module data between the data center and the server. SetDataCenterReference links the
 * two, and the sync events carry each finished ISyncRequest.
 */
using System;

namespace NorneRel.Data
{
	public interface ISyncController
	{
		event Action<ISyncRequest> SyncedToServer;

		event Action<ISyncRequest> SyncedFromServer;

		void MakeSaveRequest(IDataModule module);

		void MakeLoadRequest(IDataModule module);

		void SyncFromServer();

		void SyncToServer(string operations);

		void Dispose();

		void SetDataCenterReference(IDataCenter dataCenter);
	}
}
