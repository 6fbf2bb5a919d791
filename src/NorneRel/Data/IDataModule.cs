/*
 * One unit of synced data. It is saved and loaded through file or key-value storage, serialized,
 * merged, and turned into operation requests. SyncMode tells whether it is offline, online or
 * both.
 */
namespace NorneRel.Data
{
	public interface IDataModule
	{
		void Save();

		void Load();

		void LoadFromKV();

		void LoadFromFile();

		string Serialize();

		void Deserialize(string rawData);

		void GenerateDefaultData();

		void Merge();

		void MergeTransfer();

		void MergeTransfer(string localData, string remoteData);

		string GetID();

		string GetLocalPath();

		SyncMode GetSyncMode();

		IOperationRequest[] GenerateOperations();

		void OnSaveComplete(bool success);

		void OnLoadComplete(bool success);
	}
}
