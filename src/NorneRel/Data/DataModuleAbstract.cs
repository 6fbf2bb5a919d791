/*
 * Connects a data model to a data center. The constructor registers the module, subscribes to init
 * completion and loads at once. Data comes either from the model's serialized string or from the
 * center's key/value store through ConvertToObject, and a merger combines it with the current
 * data. GetID must be overridden, because the constructor calls it to build the converter and the
 * operations.
 */
using System;
using UnityEngine;

namespace NorneRel.Data
{
	public class DataModuleAbstract<T> : IDataModule where T : new()
	{
		private IDataCenter dataCenter;
		protected DataModelAbstract<T> dataModel;
		protected IDataMerger<T> dataMerger;
		protected IDataMerger<T> transferMerger;
		protected SyncMode syncMode;

		private DataOperations<T> operations;
		protected ConvertToObject<T> convertToObject;

		public DataModuleAbstract(IDataCenter dataCenter, DataModelAbstract<T> dataModel, IDataMerger<T> dataMerger, SyncMode syncmode, IDataMerger<T> transferMerger = null)
		{
			this.dataCenter = dataCenter;
			this.dataModel = dataModel;
			// A null merger is replaced with DefaultMerger, and a null transfer merger falls back
			// to the main merger.
			this.dataMerger = (dataMerger == null ? new DefaultMerger<T>() : dataMerger);
			this.transferMerger = (transferMerger == null ? this.dataMerger : transferMerger);
			syncMode = syncmode;

			// GetID is virtual and is called here, inside the base constructor, so the override
			// runs before the derived constructor body. It must not depend on fields that body
			// sets.
			convertToObject = new ConvertToObject<T>(GetID());
			operations = new DataOperations<T>(dataCenter, GetID());
			dataCenter.Register(this);

			dataCenter.OnInitComplete += HandleDataCenterOnInitComplete;
			// Load runs before the constructor returns, so a load is requested from the center
			// during construction.
			Load();
		}

		public T Data
		{
			get
			{
				return dataModel.Data;
			}
			set
			{
				dataModel.Data = value;
			}
		}

		public void Save()
		{
			dataCenter.Save(this);
		}

		public void Load()
		{
			dataCenter.Load(this);

			return;
		}

		public void LoadFromKV()
		{
			// A null result means no keys were stored or parsing failed, and either case falls
			// back to default data.
			T parsedData = convertToObject.Convert(dataCenter.GetValue);

			if(parsedData == null)
				GenerateDefaultData();
			else
				Data = parsedData;
		}

		public void LoadFromFile()
		{
			// Only modules in BOTH mode act here. The field is set to OFFLINE while Load runs,
			// then set back to BOTH before Save pushes the loaded data.
			if(syncMode == SyncMode.BOTH)
			{
				syncMode = SyncMode.OFFLINE;
				Load();
				syncMode = SyncMode.BOTH;
				Save();
			}
		}

		public void Deserialize(string rawData)
		{
			dataModel.Deserialize(rawData);
		}

		public string Serialize()
		{
			return dataModel.Serialize();
		}

		public void GenerateDefaultData()
		{
			dataModel.GenerateDefaultData();
		}

		public void Merge()
		{
			T remote = convertToObject.Convert(dataCenter.GetValue);

			T mergeResult = dataMerger.Merge(dataModel.Data, remote);

			if(mergeResult == null)
				dataModel.GenerateDefaultData();
			else
				dataModel.Data = mergeResult;
		}

		public void MergeTransfer(string localRawData, string remoteRawData)
		{
			// The model is reused as a parser and each deserialization overwrites Data, so the
			// local value must be captured before the remote string is parsed. An empty string
			// produces default data instead.
			dataModel.Deserialize(localRawData);
			T local = dataModel.Data;

			dataModel.Deserialize(remoteRawData);
			T remote = dataModel.Data;

			Data = transferMerger.Merge(local, remote);
			OnLoadComplete(true);
		}

		public void MergeTransfer()
		{
			// Offline modules skip transfer merging and do not raise its completion callbacks.
			if(GetSyncMode() == SyncMode.OFFLINE)
				return;

			T remote = convertToObject.Convert(dataCenter.GetValue);

			T mergeResult = transferMerger.Merge(dataModel.Data, remote);

			if(mergeResult == null)
				dataModel.GenerateDefaultData();
			else
				dataModel.Data = mergeResult;

			// Subclasses are notified of load completion first, then of merge completion.
			OnLoadComplete(true);
			OnMergeComplete();
		}

		public virtual string GetID()
		{
			throw new System.NotImplementedException("You might be missing a GetID() override");
		}

		/// <summary>
		/// For example, an ID of "profile" gives "profile.json".
		/// </summary>
		public virtual string GetLocalPath()
		{
			return GetID() + ".json";
		}

		public virtual SyncMode GetSyncMode()
		{
			return syncMode;
		}

		public IOperationRequest[] GenerateOperations()
		{
			return operations.GenerateOperations(Data);
		}

		public virtual void OnSaveComplete(bool success)
		{
			
		}

		public virtual void OnLoadComplete(bool success)
		{
			
		}

		public virtual void OnMergeComplete()
		{
			
		}

		public virtual void HandleDataCenterOnInitComplete(bool success)
		{
			
		}
	}
}
