using UnityEngine;
using System.Collections.Generic;
using NorneRel.Data;

/// <summary>
/// Misc Flags SaveData. User data for saving game flags
/// and the daily rewards state.
/// </summary>
public class MiscFlagsSaveData : IUserData
{
    public Dictionary<string, bool> gameFlags;
    public int dailyRewardsCount;
    public string lastRewardDate = string.Empty;

    public MiscFlagsSaveData()
    {
    }

    public void GenerateDefaultData()
    {
        gameFlags = new Dictionary<string, bool>();
        dailyRewardsCount = 0;
        lastRewardDate = System.DateTime.Now.ToString();
    }//	end of GenerateDefaultData method
}//	end of MiscFlagsSaveData class

/// <summary>
/// Misc Flags SaveData module
/// </summary>
public class MiscFlagsSaveDataModule : DataModuleAbstract<MiscFlagsSaveData>
{
    public const string ID = "BCTutorialSaveData";

    //	ctor
    public MiscFlagsSaveDataModule(IDataCenter dataCenter)
        : base(dataCenter
               , new MiscFlagsSaveDataModel()
               , new MiscFlagsSaveDataMerger(dataCenter, ID)
               , SyncMode.BOTH
               , null
    )
    {
    }//	end of MiscFlagsSaveDataModule constructor

    public override string GetID()
    {
        return ID;
    }//	end of GetID method

    public void SetData(MiscFlagsSaveData data)
    {
        Data = data;
        Save();
    }//	end of SetData
}//	end of MiscFlagsSaveDataModule class

/// <summary>
/// Misc Flags SaveData Model
/// </summary>
public class MiscFlagsSaveDataModel : DataModelAbstract<MiscFlagsSaveData>
{
    public MiscFlagsSaveDataModel()
    {
    }

    public override void GenerateDefaultData()
    {
        Data = new MiscFlagsSaveData();
        Data.GenerateDefaultData();
    }//	end of GenerateDefaultData
}//	end of MiscFlagsSaveDataModel class

/// <summary>
/// Misc Flags SaveData Merger
/// </summary>
public class MiscFlagsSaveDataMerger : DataMergerAbstract<MiscFlagsSaveData>
{
    public MiscFlagsSaveDataMerger(IDataCenter dataCenter, string rootName)
    {
    }

    protected override MiscFlagsSaveData ProcessMerge(MiscFlagsSaveData localValue, MiscFlagsSaveData remoteValue)
    {
        Debug.Log("Performing Bubble Cubes Tutorial Save Data Merge...");

        if (localValue == null)
        {
            Debug.Log("localValue is null. Returning remoteValue.");
            return remoteValue;
        }//    end if


        if (remoteValue == null)
        {
            Debug.Log("remoteValue is null. Returning localValue.");
            return localValue;
        }//    end if



        foreach (var f in localValue.gameFlags)
        {
            if (!remoteValue.gameFlags.ContainsKey(f.Key))
            {
                remoteValue.gameFlags.Add(f.Key, f.Value);
            }
            else
            {
                remoteValue.gameFlags[f.Key] = f.Value || remoteValue.gameFlags[f.Key];
            }
        }

        remoteValue.dailyRewardsCount = localValue.dailyRewardsCount;
        remoteValue.lastRewardDate = localValue.lastRewardDate;

        return remoteValue;
    }//    end of ProcessMerge method
}//    end of MiscFlagsSaveDataMerger class

public class MiscFlagsIDS
{
    public static string SHARE_FLAG = "IS_SHARED_";
    public static string FOCUS_FLAG = "MAP_FOCUS_";
    public static string PROMO_FLAG = "PROMO_REDEEMED_";
    public static string ACHIEVEMENT_CLAIMED_FLAG = "ACHIEVEMENT_CLAIMED_";
}
