/*
 * Static entry point that wires up the SDK's services and rebuilds all per-user data whenever the
 * account state changes. Init creates a persistent host object and an account manager. The account
 * manager's init, login, logout and failure events all lead to initUserData. initUserData replaces
 * the backend handler, stores, gift and reward managers for the current account. If no offline
 * data is pending, it builds everything at once and reports through the init or login callback. If
 * offline data is pending, it merges that data into the new account and finishes the login only
 * when the progress, gold and friend callbacks have all succeeded.
 */
using UnityEngine;
using System.Collections;
using System;
using NorneRel;
using System.Text;
using NorneRel.Account;
using NorneRel.Data;
using System.Text.RegularExpressions;

public class PPLSDK
{
    /// <summary>
    /// Matches a digit, a dot, two digits, a dot and two digits, as in "1.12.32".
    /// </summary>
    private const string VersionRegex = @"[0-9]\.[0-9]{2}\.[0-9]{2}";

    // Global objects 
    static IPlayerProgressStore playerProgressStore;
    static IFriendStore friendScoreAndProgressStore;
    static IAccountManager accountManager;
    static RequestCenter requestCenter;
    static PushNotificationManager pushNotificationManager;
    static MonoBehaviour engine;
    
    static System.Action<bool> initCallback;
    static System.Action<bool> loginCallback;
    
	static ISocialHelper socialHelper;
    static IFriendStore friendStore;
    
    static bool isUserDataInit;
    static bool isFriendDataInit;
    static bool isLoggingIn;
    static bool isGoldStoreInit;
    
    static GoldStore goldStore;   
    static GiftManager giftManager;
    static HolidayEventRewardManager holidayRewardManager;

    static string hostName;
    static string gameId;
    static string gameToken;
    static string gameVersion;
    /// <summary>
    /// When non-null, initUserData merges this storage into the new account instead of building
    /// fresh stores. Login and onAccountInit set it, and Logout and onUserDataInitCallback clear
    /// it.
    /// </summary>
    static ILocalStorage previousPPLLocalStroage; // store data when logout. login and check if previous user already exist.
    static ILocalStorage localStorage;
    static string prevAccountId;

    static IBackendHandler backendHandler;
    static IAdvertisingHandler advertisingHandler;

    private class PPLSDKEngine : MonoBehaviour { }
    
    #region Public Interface
    public static string GameVersion
    {
        get { return gameVersion; }    
    }
    public static string GameId
    {
        get { return gameId; }
    }
    /// <summary>
    /// With the default "0.00.00" this yields "000". If WebplayerVersion has no match, Value is
    /// empty and Substring(0, 3) throws.
    /// </summary>
    public static string AssetFilesVersion
    {
        get {
            Match match = Regex.Match(PPLSDKConfig.inst.WebplayerVersion, VersionRegex);
            string full = match.Value;
            return full.Replace(".", string.Empty).Substring(0, 3); // Eg. 1.12.32 -> 112
        }
    }
    /// <summary>
    /// With an asset endpoint A and version 112 this yields "A/StreamingAssets112/".
    /// </summary>
    public static string AssetServerURL
    {
        get
        {
            return string.Format("{0}/StreamingAssets{1}/", PPLSDKConfig.inst.GetURL(PPLSDKConfigData.Server.Asset), AssetFilesVersion);
        }
    }
    public static IBackendHandler BackendHandler
    {
        get { return backendHandler; }
    }
    public static bool IsLoggedIn
    {
        get
        { 
            if (accountManager != null)
            {
                return accountManager.LogStatus == LoginType.OnlineSocial;
            }
            return false;
        }
    }
    public static bool IsLoggedInWithValidSession
    {
        get
        {
            // Short-circuit evaluation means socialHelper is read only when the account is logged
            // in with a social network.
            return IsLoggedIn && socialHelper.IsSessionValid;
        }
    } 
    public static string AccountId
    {
        get { return accountManager.AccountId; }
    }
    public static string UserItemId
    {
        get { return accountManager.UserItemId; }
    }
    public static string SocialName
    {
        get { return accountManager.SocialUserName; }
    }
    public static string SocialUserId
    {
        get { return accountManager.SocialId; }
    }    
    public static ISocialHelper SocialHelper
    {
        get { return socialHelper; }
    }
    public static IPlayerProgressStore PlayerProgressStore
    {
        get { return playerProgressStore; }
    }
    public static IFriendStore FriendStore
    {
        get { return friendStore;}
    }
    public static RequestCenter RequestCenter
    {
        get { return requestCenter; }
    }
    public static GoldStore GoldStore
    {
        get { return goldStore;}
    }
    public static GiftManager GiftManager
    {
        get { return giftManager;}
    }
    public static HolidayEventRewardManager HolidayRewardManager
    {
        get { return holidayRewardManager; }
    }
    public static string HostName
    {
        get { return hostName; }
    }
    /// <summary>
    /// Passed to the progress store and to GoldStore.UseLocalData on every rebuild, so user data is
    /// always kept locally.
    /// </summary>
    public static bool SaveUserDataLocally
    {
        get { return true; }
    }
    
    /// <summary>
    /// Handed to FileManager so it can fetch the current social user id at call time rather than at
    /// Init.
    /// </summary>
    private static string GetSocialUserIdCallback()
    {
        return SocialHelper.SocialUserId;
    }
    public static event RequestNotification ServerCallStarted;
    public static event RequestNotification ServerCallEnded;

    /// <summary>
    /// Handlers get the new local storage, the backend handler (which may be null) and the previous
    /// offline storage. That storage is null on the fresh path and set on the merge path.
    /// </summary>
    private static event Action<ILocalStorage, IBackendHandler, ILocalStorage> initModuleEvent;
    public static event System.Action PlayerProgressStoreChangedEvent;
    public static event System.Action<bool> OnServerLoginEvent;
    #endregion
    
    #region Init
    /// <summary>
    /// Resolves the host from the configured Game endpoint and then runs the full Init below.
    /// </summary>
    public static void Init(string gameId, 
                            string gameToken,
                            string gameVersion,
                            System.Action<bool> initCallback,
                            string[] extraPermission = null)
    {
        string hostName = PPLSDKConfig.inst.GetURL(PPLSDKConfigData.Server.Game);
        Init(gameId, gameToken, gameVersion, hostName, initCallback, extraPermission);
    }
       
    /// <summary>
    /// Order matters here: the account manager's events are attached before accountManager.Init, so
    /// its InitComplete is not missed. initCallback is consumed later by onInitCallback after the
    /// first data build.
    /// </summary>
    [Obsolete]
    public static void Init(string gameId, 
                            string gameToken,
                            string gameVersion,
                            string hostName,
                            System.Action<bool> initCallback,
                            string[] extraPermission = null)
    {
        NorneRel.Services.Init(gameId, gameToken, gameVersion, hostName);

        PPLSDK.hostName = hostName;
        PPLSDK.gameId = gameId;
        PPLSDK.gameToken = gameToken;
        PPLSDK.gameVersion = gameVersion;
        
        FileManager.SetSaveGameFolderName(gameId);
        FileManager.SetCallbacks(GetSocialUserIdCallback);
        FileManager.SetDebugMode(PPLSDKConfig.inst.DebugAssetServer);
        
        // Since this may run before the GameObject is even created, we therefore have to create ourselves
        if (engine == null)
        {
            // The engine object must exist before the account manager, coroutines and
            // PushNotificationManager use it. DontDestroyOnLoad keeps it alive across scene loads.
            GameObject go = new GameObject("PPLSDK");
            engine = go.AddComponent<PPLSDKEngine>();
            GameObject.DontDestroyOnLoad(engine);
        }        
        PPLSDK.initCallback = initCallback;

        BackendURL.SetHostName(hostName);

		socialHelper = NorneRel.Services.GetService<ISocialHelper>();
        
        advertisingHandler = new AdvertisingHandler();
        advertisingHandler.Initialize();

        // Creates Account and Authentication Managers
        NorneRel.BackendHandler backendHandler = new NorneRel.BackendHandler();
        // This handler is a local used only by the account manager. The static backendHandler
        // field is assigned later, in initUserData.
        backendHandler.RequestStarted += new RequestNotification(BackendCallStarted);
        backendHandler.RequestStopped += new RequestNotification(BackendCallEnded);
        
        accountManager = new AccountManager(engine, 
                                            socialHelper,
                                            new LocalStorage("Shared"),
                                            backendHandler,
                                            extraPermission);

		NorneRel.Services.RegisterService(typeof(IAccountManager), accountManager);
        // Every account event leads to a data rebuild. Logout is also reported as a success so the
        // stores are rebuilt for the offline state.
        accountManager.InitComplete += delegate() { onAccountInit(true); };
        accountManager.LoginComplete += delegate() { onAccountLogin(true, accountManager.LogStatus.ToString()); };
        accountManager.LoginFailed += delegate() { onAccountLogin(false, accountManager.LogStatus.ToString()); };
        accountManager.LogoutComplete += delegate() { onAccountLogin(true, accountManager.LogStatus.ToString()); };
        accountManager.Init(gameId, gameToken, gameVersion, Application.isWebPlayer);
    }    
    #endregion

    #region Login / Logout functionality
    /// <summary>
    /// A second call during a login is ignored. isLoggingIn is cleared by the fresh path of
    /// initUserData, by a failed account login, or once onLoginCallback has an outcome.
    /// </summary>
    public static void Login(System.Action<bool> callback)
    {
        if (isLoggingIn == true)
        {
            return;
        }
        isLoggingIn = true;        
        isUserDataInit = false;
        isFriendDataInit = false;
        isGoldStoreInit = false;
        loginCallback = callback;
        
        // check if previous don't remove data now, if login cancel keep the data before login
        if (IsLoggedIn == false && playerProgressStore != null)    // offline -> login
        {
            previousPPLLocalStroage = playerProgressStore.GetLocalStorage();
            prevAccountId = accountManager.AccountId;
        }
        
        accountManager.Login();
    }
    
    public static void Relogin()
    {
        if (accountManager.LogStatus == LoginType.Offline)
        {
            Debug.LogError("You cannot relogin if you have not logged in before");
            return;
        }
        accountManager.Relogin();
    }
    
    /// <summary>
    /// Clearing the pending storage first makes the rebuild triggered by LogoutComplete take the
    /// fresh path rather than merging.
    /// </summary>
    public static void Logout()
    {
        previousPPLLocalStroage = null;
        accountManager.Logout();
    }
    
    /// <summary>
    /// Resets the stored progress, then builds a new UserProgress from it and hands it to the user
    /// progress controller so the game sees the reset data.
    /// </summary>
    public static void Reset()
    {
        playerProgressStore.Reset();
        UserProgress userProgress = new UserProgress();
        userProgress.GenerateFromPlayerProgress(PlayerProgressStore.GetPlayerProgress());
        UserProgressHandler.GetInstance().Controller.SetUserDataModel(userProgress);
    }
    #endregion

    #region Utilities
    public static void SendFeedbackViaEmail(string email, string subject)
    {
        StringBuilder sb = new StringBuilder();
        
        sb.AppendLine("User Info");
        sb.AppendLine("Social Network Id: " + SocialUserId);
        sb.AppendLine("Device: " + SystemInfo.deviceModel + " " + SystemInfo.deviceUniqueIdentifier);
        sb.AppendLine("OS: " + SystemInfo.operatingSystem);
        sb.AppendLine("Game: " + gameId + " Version: " + gameVersion);
        sb.AppendLine();
        sb.AppendLine();
        sb.AppendLine("Message:");
        string body = sb.ToString();
        
        // The subject and body are escaped separately; a null subject is sent as an empty one.
        Application.OpenURL("mailto:" + email + "?subject=" + ToEscapeURL(subject ?? string.Empty) + "&body=" + ToEscapeURL(body));
    }
    #endregion

    #region PPLSDK Callback
    static string ToEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static void AddCustomModule(IModule customModule)
    {
        // A module only receives calls from initUserData runs after it is added. To get the first
        // build it must be added before account init completes.
        initModuleEvent += customModule.Init;
    }

    /// <summary>
    /// Depends on the engine created in Init; before Init, engine is null.
    /// </summary>
    public static void StartCoroutine(IEnumerator routine)
    {
        engine.StartCoroutine(routine);
    }
    #region Advertising
    /// <summary>
    /// Does nothing before Init, since advertisingHandler is created there. Each registration also
    /// initialises the service, in test mode if AdsTestMode is set.
    /// </summary>
    public static void RegisterAdService(Type type, IAdvertisingService adService)
    {
        if (advertisingHandler != null)
        {
            advertisingHandler.RegisterService(type, adService);    
            advertisingHandler.InitAdService(type, PPLSDKConfig.inst.AdsTestMode);
        }
    }

    public static void ShowAd(Action<AdvertisingHandler.AdShowResult> onComplete)
    {
        if (advertisingHandler != null)
        {
            advertisingHandler.Show(onComplete);
        }
    }
    #endregion
    #endregion

    #region Callbacks
    /// <summary>
    /// Logs each request and forwards it to ServerCallStarted, if anyone subscribed.
    /// </summary>
    static void BackendCallStarted(string url, string method)
    {
        DebugEx.Print(Channel.PPLSDKCallbacks, "BEGAN: " + url + ", method : " + method);
        if (ServerCallStarted != null)
        {
            ServerCallStarted(url, method);
        }
    }
    static void BackendCallEnded(string url, string method)
    {
        DebugEx.Print(Channel.PPLSDKCallbacks, "ENDED: " + url + ", method : " + method);
        if (ServerCallEnded != null)
        {
            ServerCallEnded(url, method);
        }
    }
    
    static void SendAdvertisingId()
    {
        if (advertisingHandler != null)
        {
            advertisingHandler.SendAdvertisingToken();
        }
    }
    
    /// <summary>
    /// Detaches from the current static handler before it is replaced or dropped, so a discarded
    /// handler no longer raises the public events.
    /// </summary>
    static void removeBackendHandlerEventListeners()
    {
        if (backendHandler != null)
        {
            backendHandler.RequestStarted -= BackendCallStarted;
            backendHandler.RequestStopped -= BackendCallEnded;
        }
    }
    /// <summary>
    /// A new backend handler is built only when an access token, user item id and account id are
    /// all present. Otherwise any existing handler is detached and set to null, and the stores
    /// below run without one.
    /// </summary>
    static void initUserData ()
    {
        localStorage = new LocalStorage(AccountId);
        if (string.IsNullOrEmpty(accountManager.AccessToken) == false && UserItemId != null && AccountId != null)
        {
            removeBackendHandlerEventListeners();
            backendHandler = new BackendHandler();
            backendHandler.RequestStarted += new RequestNotification(BackendCallStarted);
            backendHandler.RequestStopped += new RequestNotification(BackendCallEnded);
            // Init here receives the account identity and token, plus a final argument of 20f.
            backendHandler.Init(engine, gameId, gameToken, gameVersion, AccountId, UserItemId, accountManager.AccessToken, 20f);
            requestCenter = new RequestCenter(socialHelper, backendHandler);
            advertisingHandler.SetBackendHandler(backendHandler);
            // The push component is added to the engine object only once. Later rebuilds reuse it
            // and give it the new backend handler.
            if (pushNotificationManager == null)
            {
                pushNotificationManager = engine.gameObject.AddComponent<PushNotificationManager>();
            }
            pushNotificationManager.Init(backendHandler);
        }
        else
        {
            if (backendHandler != null)
            {
                removeBackendHandlerEventListeners();
                backendHandler = null;
                if (advertisingHandler != null)
                {
                    advertisingHandler.SetBackendHandler(null);
                }
            }
            
        }

        #region NorneRel
        // Any target other than Production, including Staging, sends the data services to staging.
        if (PPLSDKConfig.inst.TargetServer == PPLSDKConfigData.Environment.Production)
        {
            ServicesConfig.inst.TargetDataServer = NorneRel.ServicesConfigData.Environment.Production;
        }
        else
        {
            ServicesConfig.inst.TargetDataServer = NorneRel.ServicesConfigData.Environment.Staging;
        }
        NorneRel.Services.StartSequence("DataCenterInit");
        #endregion
        
        // The old gold store is destroyed on both paths. The fresh path replaces it at once, and
        // the merge path replaces it in onUserDataInitCallback.
        if (goldStore != null)
        {
            goldStore.Destroy();
        }
        
        // Fresh path: all stores are built at once without completion callbacks. The friend store
        // exists only when logged in. The init or login callback is reported as success right
        // away.
        if (previousPPLLocalStroage == null)
        {
            
            playerProgressStore = new PlayerProgressStore(localStorage, backendHandler, true, SaveUserDataLocally);
            
            if (IsLoggedIn)
            {
                friendStore = new FriendStore(localStorage, backendHandler, null);
            }
            else
            {
                friendStore = null;
            }
            
            goldStore = new GoldStore();
            // To ensure data is not deleted if user does login or logout that session
            goldStore.UseLocalData = SaveUserDataLocally;
            goldStore.InitStore(localStorage, backendHandler, null, null);

            giftManager = new GiftManager(localStorage, backendHandler, null);
            holidayRewardManager = new HolidayEventRewardManager(goldStore.RewardManager, giftManager);
            
            if (initModuleEvent != null) { initModuleEvent(localStorage, backendHandler, null); }
            
            isLoggingIn = false;
            
            onInitCallback(true);
            
            if (PlayerProgressStoreChangedEvent != null)
            {
                PlayerProgressStoreChangedEvent();
            }
        }
        else
        {

            // Merge path: the progress store is created with its third argument false. The pending
            // storage is merged into it, and onUserDataInitCallback continues the chain when the
            // merge finishes.
            playerProgressStore = new PlayerProgressStore(localStorage, backendHandler, false, SaveUserDataLocally);

            playerProgressStore.MergePlayerProgress(previousPPLLocalStroage, onUserDataInitCallback);

            if (IsLoggedIn)
            {
                friendStore = new FriendStore(localStorage, backendHandler, onFriendInitCallback);
            }

            giftManager = new GiftManager(localStorage, backendHandler, previousPPLLocalStroage);
            holidayRewardManager = new HolidayEventRewardManager(goldStore.RewardManager, giftManager);
            
            if (initModuleEvent != null) { initModuleEvent(localStorage, backendHandler, previousPPLLocalStroage); }
            
            // Moves data-center data from the account id captured before login to the current
            // account.
            Services.GetService<IDataCenter>().Transfer(prevAccountId);
        }
    }

    /// <summary>
    /// After the first build, an offline user's storage is kept pending, so a later login will
    /// merge it.
    /// </summary>
    static void onAccountInit (bool success)
    {
        initUserData();
        if (accountManager.LogStatus == LoginType.Offline)
        {
            previousPPLLocalStroage = playerProgressStore.GetLocalStorage();
            prevAccountId = accountManager.AccountId;
        }
    }

    /// <summary>
    /// On success, rebuilds the data, raises OnServerLoginEvent and sends the advertising id. On
    /// failure, only the login flag and the login callback are resolved; stores are not touched.
    /// </summary>
    static void onAccountLogin (bool success, string message)
    {
        if (success)
        {
            initUserData();
            
            if (OnServerLoginEvent != null)
            {
                OnServerLoginEvent(success);
            }
            SendAdvertisingId();
        }
        else
        {
            isLoggingIn = false;
            if (loginCallback != null)
            {
                loginCallback(false);
                loginCallback = null;
            }
            return;
        }
    }
    
    /// <summary>
    /// initCallback takes priority and is cleared after one use, so later fresh-path builds report
    /// to loginCallback instead.
    /// </summary>
    static void onInitCallback(bool success)
    {
        // Successful login
        if (initCallback != null)
        {
            initCallback(success);
            initCallback = null;
        }
        else if (loginCallback != null)
        {
            loginCallback(success);
            loginCallback = null;
        }
    }
    
    /// <summary>
    /// Finishes the login on the first failure, or once all three flags are true. Example: progress
    /// and friends succeed while gold is pending, so nothing is reported; when gold succeeds,
    /// loginCallback(true) runs. A failure logs out before reporting false.
    /// </summary>
    static void onLoginCallback(bool success)
    {
        if (!success || (isUserDataInit && isGoldStoreInit && isFriendDataInit))
        {
            isLoggingIn = false;
        }
        if (loginCallback != null)
        {
            if (!success) {
                Logout(); 
                loginCallback(false); 
                loginCallback = null;
            }
            else if (isUserDataInit && isGoldStoreInit && isFriendDataInit) {
                loginCallback(true);
                loginCallback = null;
            }
        }
    }
    
    /// <summary>
    /// The new gold store receives the pending offline storage. Clearing it afterwards makes later
    /// rebuilds take the fresh path.
    /// </summary>
    static void onUserDataInitCallback(bool success)
    {
        isUserDataInit = success;
        onLoginCallback(success);
        // might be here because merge also adds merge data to gold
        if (success)
        {
            goldStore = new GoldStore();
            // To ensure data is not deleted if user does login or logout that session
            goldStore.UseLocalData = SaveUserDataLocally;
            goldStore.InitStore(localStorage, backendHandler, onGoldStoreInitCallback, previousPPLLocalStroage);
            
            // remove previous local data reference
            previousPPLLocalStroage = null;
        }

        if (PlayerProgressStoreChangedEvent != null)
        {
            PlayerProgressStoreChangedEvent();
        }

    }
    
    static void onFriendInitCallback(bool success)
    {
        isFriendDataInit = success;
        onLoginCallback(success);
    }
    
    /// <summary>
    /// The last link of the merge chain: the gold store reports here once it is initialised with
    /// the merged data.
    /// </summary>
    static void onGoldStoreInitCallback(bool success)
    {
        isGoldStoreInit = success;
        onLoginCallback(success);
    }
    #endregion
}
