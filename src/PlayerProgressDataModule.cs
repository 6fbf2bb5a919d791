using UnityEngine;
using System;

using NorneRel.Data;

/// <summary>
/// Data module that handles the players data persistence and parsing.
/// </summary>
public class PlayerProgressDataModule : DataModuleAbstract<UserProgress>
{
    private const string ID = "UserProgress";
    
    public event Action<bool> OnLoadEvent;
    public event Action<bool>	OnSaveEvent;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerProgressDataModule"/> class.
    /// </summary>
    /// <param name="dataCenter">Data center instance.</param>
    public PlayerProgressDataModule(IDataCenter dataCenter) : base(dataCenter, new PlayerProgressModel(),
                                 new PlayerProgressMerger(), SyncMode.OFFLINE, null)
    {
    }

    public void SetSyncMode(SyncMode syncMode)
    {
        this.syncMode = syncMode;
    }

    /// <summary>
    /// Gets the module ID.
    /// </summary>
    /// <returns>
    /// The module ID.
    /// </returns>
    public override string GetID()
    {
        return ID;
    }

    /// <summary>
    /// Called when load/pull has completed.
    /// </summary>
    /// <param name="success">
    /// Determines if the load/pull is successful.
    /// </param>
    public override void OnLoadComplete(bool success)
    {
        base.OnLoadComplete(success);

        Debug.Log(string.Format("Player Progress load result: {0}", success));

        if (OnLoadEvent != null)
        {
            OnLoadEvent(success);
        }
    }
    
    public override void OnSaveComplete(bool success)
    {
        base.OnSaveComplete(success);

        Debug.Log(string.Format("Player Progress save result: {0}", success));

        if (OnSaveEvent != null)
        {
            OnSaveEvent(success);
        }		
    }
}
