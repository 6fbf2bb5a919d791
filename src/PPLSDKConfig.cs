using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

/// <summary>
/// Configuration properties in PPLSDK that will affect the game's behaviour.
/// </summary>
public class PPLSDKConfig : ScriptableObject
{    
    #region Nested Class
    [System.Serializable]
    public class RequestItemConfig
    {
        public string Key;
        public string ItemId;
    }

    [System.Serializable]
    public class AdsInfoItem
    {
        public PlatformType platform;
        public string id;
        public string zoneID;
    }
    #endregion

    #region Nested Enum
    public enum PlatformType
    {
        IOS,
        ANDROID,
    }
    #endregion

    #region static methods
    /// <summary>
    /// PPLSDKConfig Singleton.
    /// </summary>
    /// <returns>
    /// The inst.
    /// </returns>
    private const string configDataPath = "Assets/Resources/PPLSDKConfig.asset";
    private static PPLSDKConfig _inst;
    static PPLSDKConfig()
    {   
        if (inst != null) Debug.Log("PPLSDK Config loaded");
    }
    
    public static PPLSDKConfig inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = Resources.Load("PPLSDKConfig") as PPLSDKConfig;
                if (_inst == null)
                {
                    _inst = ScriptableObject.CreateInstance<PPLSDKConfig>();
                }
                ResolveAnomalies();
                if (_inst.ThreadedFBPictureSave)
                {
                    ThreadPool.SetMaxThreads(1, 1);
                }
            }
            return _inst;            
        }
    }

    Dictionary<PPLSDKConfigData.Server, string> cachedEndpoints;
    public string GetURL(PPLSDKConfigData.Server server)
    {
        if (cachedEndpoints == null || prevEnvironment != TargetServer)
        {
            prevEnvironment = TargetServer;
            cachedEndpoints = new Dictionary<PPLSDKConfigData.Server, string>();
        }
        
        if (!cachedEndpoints.ContainsKey(server))
        {
            PPLSDKConfigData.Endpoint endpoint = Endpoints.FirstOrDefault(e => e.server == server && e.environment == TargetServer);
            if (endpoint == null)
            {
                endpoint = Endpoints.FirstOrDefault(e => e.server == server);
            }
            
            if (endpoint == null)
            {
                return null;
            }

            cachedEndpoints.Add(server, endpoint.address);
        }
        return cachedEndpoints[server];
    }
    /// <summary>
    /// URL for test server
    /// </summary>
    [System.Obsolete("Consider using the method GetURL(PPLSDKConfigData.Server.Game) instead", true)]
    public string StagingServer
    {
        get
        {
            if (string.IsNullOrEmpty(stagingServer))
            {
                stagingServer = GetServerURL(PPLSDKConfigData.Server.Game, PPLSDKConfigData.Environment.Staging);
            }
            return stagingServer;
        }
    }
    /// <summary>
    /// URL for production server
    /// </summary>
    [System.Obsolete("Consider using the method GetURL(PPLSDKConfigData.Server.Game) instead", true)]
    public string ProductionServer
    {
        get
        {
            if (string.IsNullOrEmpty(productionServer))
            {
                productionServer = GetServerURL(PPLSDKConfigData.Server.Game, PPLSDKConfigData.Environment.Production);
            }
            return productionServer;            
        }
    }
    /// <summary>
    /// URL to retrieve asset
    /// </summary>
    [System.Obsolete("Consider using the method GetURL(PPLSDKConfigData.Server.Asset) instead", true)]
    public string AssetServer
    {
        get
        {
            if (string.IsNullOrEmpty(assetServer))
            {
                assetServer = GetServerURL(PPLSDKConfigData.Server.Asset);
            }
            return assetServer;            
        }
    }
    //! Returns the item_id associated with the key.
    public string GetItemIdByKey(string key)
    {
        RequestItemConfig item;
        if (TargetFBApp == PPLSDKConfigData.Environment.Staging)
        {
            item = inst.StagingRequestItemConfigList.Find(m => m.Key == key);            
        }
        else
        {
            item = inst.RequestItemConfigList.Find(m => m.Key == key);
            
        }
        if (item == null)
        {
            return string.Empty;
        }
        
        return item.ItemId;
    }
    #endregion
 
    private static void GenerateDefaults()
    {
        _inst.RequestItemConfigList = new List<RequestItemConfig>();
        _inst.StagingRequestItemConfigList = new List<RequestItemConfig>();

        ResolveAnomalies();
    }
    // To handle any issues created from previous version
    private static void ResolveAnomalies()
    {
        List<PPLSDKConfigData.Endpoint> defaultEndpoints = PPLSDKConfigData.GenerateDefaultEndpoints();
        
        if (_inst.Endpoints == null || _inst.Endpoints.Count <= 0)
        {   
            _inst.Endpoints = defaultEndpoints;
        }
        else if (_inst.Endpoints.Count < defaultEndpoints.Count)
        {
            var missingEndpoints = defaultEndpoints.Where(d => !_inst.Endpoints.Contains(d)).ToList();
            _inst.Endpoints.AddRange(missingEndpoints);
        }
        
        defaultEndpoints = null;
    }
    private string GetServerURL(PPLSDKConfigData.Server server, PPLSDKConfigData.Environment environment = PPLSDKConfigData.Environment.Any)
    {
        return Endpoints.FirstOrDefault(endpoint => endpoint.server == server && endpoint.environment == environment).address;
    }

	#region Public Members
    [Tooltip("Enable Google AdWords Mobile Apps Conversion Tracking and Remarketing")]
    public bool EnableConversionTracking = false;   //!< Enable Google AdWords Mobile Apps Conversion Tracking and Remarketing

	public List<RequestItemConfig> StagingRequestItemConfigList;
    public List<RequestItemConfig> RequestItemConfigList;
    
    [Tooltip("File save operation will be procesed on a separate thread than Unity's")]
    public bool ThreadedSaveUserFileOperation = false;   //!< File save operation will be procesed on a separate thread than Unity's
    [Tooltip("Analytics will be cached to disk on a separate thread than Unity's")]
    public bool ThreadedAnalyticCacheOperation = false;   //!< Analytics will be cached to disk on a separate thread than Unity's
    
    public PPLSDKConfigData.Environment TargetServer = PPLSDKConfigData.Environment.Staging;   //!< Set target server

    public List<PPLSDKConfigData.Endpoint> Endpoints;

    [Tooltip("Load asset files from server instead of project files")]
    public bool DebugAssetServer = false;   //!< Load asset files from server instead of project files
    private PPLSDKConfigData.Environment prevEnvironment = PPLSDKConfigData.Environment.Any;
    
    string stagingServer = string.Empty;
    string productionServer = string.Empty;
    string assetServer = string.Empty;

    public bool ThreadedFBPictureSave = false;
    #region Heart
    /// <summary>
    /// Number of hearts user can use to play game
    /// </summary>
    [Tooltip("Number of hearts user can use to play game")]
    [System.Obsolete] public int HeartSlot = 5;
    
    /// <summary>
    /// Default heart slots
    /// </summary>
    [Tooltip("Default heart slots")]
    public int DefaultHeartSlot = 5;

    /// <summary>
    /// Hearts slot with extra hearts booster
    /// </summary>
    [Tooltip("Hearts slot with extra hearts booster")]
    public int ExtraHeartSlot = 8;

    /// <summary>
    /// Id for extra heart booster
    /// </summary>
    [Tooltip("Id for extra heart booster")]
    public string PlusMaxHeartBoosterName = "plusMaxHeart";
    
    [Tooltip("Time (in second) for one more heart get refiled")]
    public int HeartCooldown = 1800;   //!< Time (in second) for one more heart get refiled
    #endregion
    
    
    #region Google Mobile App Analytics
    [Tooltip("Google AdWords Conversion ID for Mobile Apps Conversion Tracking and Remarketing SDK")]
    public string ConversionID = "YOUR_CONVERSION_ID";    //!< Google AdWords Conversion ID for Mobile Apps Conversion Tracking and Remarketing SDK
    [Tooltip("Google AdWords Conversion Label for Mobile Apps Conversion Tracking and Remarketing SDK")]
    public string ConversionLabel = "YOUR_CONVERSION_LABEL";    //!< Google AdWords Conversion Label for Mobile Apps Conversion Tracking and Remarketing SDK
    [Tooltip("Google AdWords Conversion Value for Mobile Apps Conversion Tracking and Remarketing SDK")]
    public string ConversionValue = "0.50";    //!< Google AdWords Conversion Value for Mobile Apps Conversion Tracking and Remarketing SDK
    #endregion

    #region Push Notification
    [Tooltip("Id provided in Google Console used for Notification")]
    public string GCMSenderId = string.Empty;   //!< Id provided in Google Console used for Notification
    #endregion

    public List<AdsInfoItem> AdsInfo;
    public bool AdsTestMode = false;
    
    #region Facebook Protocol
    [Tooltip("Time (in hours) to refresh Facebook profile picture")]
    public int FacebookProfilePicUpdateInterval = 24;   //!< Time (in hours) to refresh Facebook profile picture
    [Tooltip("Facebook Profile picture size (in pixel)")]
    public int FacebookProfileSize = 150;   //!< Facebook Profile picture size (in pixel)
    [Tooltip("Number of days friends will be marked as idle (Used for Reengagement)")]
    public double DaysFriendIdle = 3.0;   //!< Number of days friends will be marked as idle (Used for Reengagement)
    #endregion
    
    #region Facebook app (Staging or Production)
    public PPLSDKConfigData.Environment TargetFBApp = PPLSDKConfigData.Environment.Production;
    
    [Tooltip("Version number for webplayer platform only")]
    public string WebplayerVersion = "0.00.00";    //!< Version number for webplayer platform only
	#endregion
	#endregion
}
