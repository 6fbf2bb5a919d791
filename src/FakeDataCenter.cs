/*
 * No-op IDataCenter: every method does nothing or returns null or 0. No event is ever raised, and
 * HasInitialized is never set and stays false. Callers can therefore run without any real storage
 * or sync behind them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using NorneRel.Data;



public class FakeDataCenter : IDataCenter
{
	#region IDataCenter implementation
	public event System.Action<bool> OnPullFinishEvent;
	public event System.Action<bool> OnPushFinishEvent;
	public event System.Action<bool> OnInitComplete;
	public bool HasInitialized {get;private set;}
	/// <summary>
	/// Returns null, so callers receive no extension methods from this data center.
	/// </summary>
	public IDataCenterExtensionMethods Initialize()
	{
		return null;
	}
	public void Dispose()
	{
	}
	public void Register(IDataModule module)
	{
	}
	public void Save(IDataModule module)
	{
	}
	public void Load(IDataModule module)
	{
	}
	public void SaveAll()
	{
	}
	public void LoadAll()
	{
	}
	public void LoadFromFile()
	{
	}
	public void Push()
	{
	}
	public void Pull()
	{
	}
	public void QueueForBatchPost(IOperationRequest[] module)
	{
	}
	public void UpdateKV(IOperationRequest[] module)
	{
	}
	public string GetValue (string key)
	{
		return null;
	}
	public IDataModule GetDataModule(string moduleID)
	{
		return null;
	}
	public System.Collections.Generic.IEnumerable<IDataModule> GetRegisteredModules()
	{
		return null;
	}
	public int GetRevision()
	{
		return 0;
	}
	public int GetOperationCount()
	{
		return 0;
	}
	public void Transfer(string fromId)
	{
	}
	#endregion
}
