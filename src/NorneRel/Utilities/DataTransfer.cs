/*
 * Merges saved data from another profile into each registered module. TriggerTransfer sets the
 * source id, then Transfer runs the offline merge from that profile's storage, the module's own
 * online merge, or both, depending on which SyncMode flags are set.
 */
#region

using NorneRel.Data;
using UnityEngine;

#endregion

namespace NorneRel.Utilities
{
	public class DataTransfer
	{
		private string fromId;

		private IDataCenter dataCenter;

		public DataTransfer(IDataCenter dataCenter)
		{
			this.fromId = null;
			this.dataCenter = dataCenter;
		}

		public void TriggerTransfer(string fromId)
		{
			this.fromId = fromId;
		}

		public bool Transfer(SyncMode filter)
		{
			if (string.IsNullOrEmpty(this.fromId))
			{
				return false;
			}

			if (this.dataCenter == null)
			{
				Debug.LogError("DataTransfer | data center reference cannot be null.");
				return false;
			}

			var isTransferSuccessfull = false;

			ILocalStorage fromStorage = new DataStorage(this.fromId);
			var transferModules = this.dataCenter.GetRegisteredModules();

			foreach (var transferModule in transferModules)
			{
				if ((filter & SyncMode.OFFLINE) != 0)
				{
					var fromSerializedData = fromStorage.LoadData(transferModule.GetLocalPath());
					var selfSerializedData = transferModule.Serialize();

					transferModule.MergeTransfer(fromSerializedData, selfSerializedData);
					isTransferSuccessfull = true;
				}

				if ((filter & SyncMode.ONLINE) != 0)
				{
					transferModule.MergeTransfer();
					isTransferSuccessfull = true;
				}
			}

			// True once any module has merged. False with no source id, no modules, or neither
			// flag set. The source id is kept, so calling again repeats the transfer.
			return isTransferSuccessfull;
		}
	}
}
