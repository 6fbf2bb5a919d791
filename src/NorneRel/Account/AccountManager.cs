/*
 * Manages a player's login for a game backend by choosing between a device-id login and a
 * social-network token login, and keeps the resulting account data in ILocalStorage. Init sets up
 * the backend handler, loads the stored AccountData and AccountDataList, and starts the social
 * helper. When the social helper is ready it calls InitialisationPath, which picks a login route
 * from connectivity and the stored data. Each login path posts a request body through
 * IBackendHandler. On success it copies the reply into currentAccountData via SaveLoginData and
 * sets LogStatus, which raises LogTypeChanged. Results reach callers only through callbacks and
 * the public events, so handlers must be attached before Init or Login runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using JsonFx.Json;

namespace NorneRel.Account
{
    public class AccountManager : IAccountManager
    {
        /// <summary>
        /// Shape of the backend's login reply. JsonReader fills fields by matching JSON keys to
        /// these names, so renaming a field stops it being filled. SaveLoginData copies only
        /// userId, userItemId, firstName, facebookId, accessToken and accessTokenExpiry.
        /// </summary>
        internal class SelnoVioData
        {
            public int userId;
            public int userItemId;
            public string firstName;
            public string lastName;
            public string gender;
            public string locale;
            public string link;
            public string timeZone;
            public string device;
            public string email;
            public Dictionary<string, string> location;
            public int totalFriends;
            public string facebookId;
            public string accessToken;
            /// <summary>
            /// Starts as new DateTime(), which is DateTime.MinValue and earlier than any
            /// DateTime.Now, so a reply without an expiry makes IsSocialLogin treat the token as
            /// expired.
            /// </summary>
            public DateTime accessTokenExpiry =  new DateTime();

            public SelnoVioData() { }

            public static SelnoVioData CreateFromJson(string data)
            {
                return JsonReader.Deserialize<SelnoVioData>(data);
            }
        }

        /// <summary>
        /// Body for the token login. It is serialized whole, so deviceId and accessToken are both
        /// sent.
        /// </summary>
        internal class SelnoVioRequestBody : IJsonSerializable
        {
            public string deviceId;
            public string accessToken;

            public SelnoVioRequestBody()
            {
            }

            public string ToJson()
            {
                return JsonWriter.Serialize(this);
            }
        }

        /// <summary>
        /// Body for the device login. It carries only the device id produced by getDeviceId.
        /// </summary>
        internal class SelnoVioByDeviceIdRequestBody : IJsonSerializable
        {
            public string deviceId;

            public SelnoVioByDeviceIdRequestBody()
            {
            }

            public string ToJson()
            {
                return JsonWriter.Serialize(this);
            }
        }

        /// <summary>
        /// Stores the collaborators and calls SetDefaults, so AccountId and the other properties
        /// return placeholder values instead of throwing before Init runs. extraPermisssions is
        /// passed unchanged to socialHelper.Login.
        /// </summary>
        public AccountManager(MonoBehaviour engine, ISocialHelper socialHelper, ILocalStorage localStorage, IBackendHandler backendHandler, string[] extraPermisssions = null)
        {
            this.socialHelper = socialHelper;
            this.backendHandler = backendHandler;
            this.engine = engine;
            this.localStorage = localStorage;
            extraPermissions = extraPermisssions;

            SetDefaults();
        }

        public event Action<LoginType> LogTypeChanged;
        public event Action InitComplete;
        public event Action LoginComplete;
        public event Action LoginFailed;
        public event Action LogoutComplete;
        public event Action LogoutFailed;

        /// <summary>
        /// The private setter is the only place LogTypeChanged fires. It fires on every assignment,
        /// even when the value is unchanged, so each SetDefaults call raises it with Offline.
        /// </summary>
        public LoginType LogStatus
        {
            get
            {
                return logStatus;
            }

            private set
            {
                logStatus = value;

                if (LogTypeChanged != null)
                {
                    LogTypeChanged(logStatus);
                }
            }
        }

        /// <summary>
        /// These read currentAccountData directly. After Init they reflect the locally stored
        /// record until a server reply replaces it.
        /// </summary>
        public string AccountId { get { return currentAccountData.AccountId; } }
        public string SocialId { get { return currentAccountData.SocialUserId; } }
        public string AccessToken { get { return currentAccountData.AccessToken; } }



        public string UserItemId { get { return currentAccountData.UserItemId; } }
        public string SocialUserName { get { return currentAccountData.SocialName; } }
        private IBackendHandler backendHandler;
        private AccountData currentAccountData;
        private AccountDataList accountDataList;
        private ILocalStorage localStorage;
        private ISocialHelper socialHelper;
        /// <summary>
        /// Set by Init. When true, InitialisationPath goes straight to the social login and skips
        /// the stored-account checks.
        /// </summary>
        private bool isStraightToSocial = false;
        /// <summary>
        /// Set true in Init before the social helper starts. MakeSureSocialIsInitialised uses it to
        /// choose between waiting for that init and starting a new one.
        /// </summary>
        private bool isInitialising = false;
        /// <summary>
        /// A device id treated as unusable. getDeviceId replaces it with a stored id when it can,
        /// and both login paths skip the device request if the id still contains it.
        /// </summary>
        private static string INVALID_DEVICE_ID = "cd9e459ea708a948d5c2f5a6ca8838cf";
        private MonoBehaviour engine;
        private string[] extraPermissions = null;

        private LoginType logStatus;

        //Used to return default values into account manager, this avoids null values when UI does a Query tring to.. say.. Get the current Account ID
        //Should not be used unless strictly necessary initially this was used for showing the false account ID
        private void SetDefaults()
        {
            // LogStatus is set first, so LogTypeChanged(Offline) fires before the data is
            // replaced. currentAccountData is then a fresh object, and the previous reference is
            // dropped rather than changed.
            LogStatus = LoginType.Offline;
            currentAccountData = new AccountData();
            currentAccountData.GenerateDefaultData();
        }
        /// <summary>
        /// Checks if an account is already stored locally
        /// </summary>
        /// <returns>Local account status (false or true)</returns>
        private bool HasAccount()
        {
            // An empty id and the "NoId" placeholder both count as having no account. Any other
            // text counts as an account, including "0".
            return !string.IsNullOrEmpty(currentAccountData.AccountId) && currentAccountData.AccountId != "NoId";
        }

        private bool IsSocialLogin()
        {

            // True only when the social session is valid, the stored record is marked social, and
            // either there is no account or its token has expired. Example: with account "42" and
            // a valid session, an expiry of yesterday gives true and an expiry of tomorrow gives
            // false.
            bool _hasUnExpiredToken = currentAccountData.AccessTokenExpiredDate > DateTime.Now;
            return socialHelper.IsSessionValid && currentAccountData.IsSocialLogin && (!HasAccount() || HasAccount() && !_hasUnExpiredToken);
        }

        private bool IsDeviceLogin()
        {
            // A stored account that was not marked social is taken as a device account.
            return HasAccount() && !currentAccountData.IsSocialLogin;
        }

        /// <summary>
        /// IsSocialLogin is recorded from the social session at the time of the reply, not from the
        /// endpoint called. A device login made while a social session is valid is therefore saved
        /// as social. userId is an int, so a reply with 7 stores "7". The current record is
        /// appended to the list, and both are saved.
        /// </summary>
        private void SaveLoginData(SelnoVioData loginData)
        {
            currentAccountData.AccessToken = loginData.accessToken;
            currentAccountData.AccessTokenExpiredDate = loginData.accessTokenExpiry;
            currentAccountData.AccountId = loginData.userId.ToString();
            currentAccountData.UserItemId = loginData.userItemId.ToString();
            currentAccountData.SocialName = loginData.firstName;
            currentAccountData.SocialUserId = loginData.facebookId;
            currentAccountData.IsSocialLogin = socialHelper.IsSessionValid;

            accountDataList.Append(currentAccountData);
            localStorage.SaveUserData(currentAccountData);
            localStorage.SaveUserData(accountDataList);
        }

        /// <summary>
        /// Both callbacks are optional. When failEvent is null, a failure falls back to
        /// completeEvent, so a caller passing only completeEvent gets it on success and on failure
        /// alike.
        /// </summary>
        private void LoginByDevice(Action completeEvent, Action failEvent = null)
        {
            SelnoVioByDeviceIdRequestBody requestBody = new SelnoVioByDeviceIdRequestBody();
            requestBody.deviceId = getDeviceId();

            // The test is Contains, not equality, so any id that includes the unusable value skips
            // the request. LogStatus stays unchanged and only one callback runs.
            if(requestBody.deviceId.Contains(INVALID_DEVICE_ID))
            {
                // skip login by device id if the generated id is invalid (due to the cache failing to clear or something)
                if(failEvent != null)
                {
                    failEvent();
                }
                else if(completeEvent != null)
                {
                    completeEvent();
                }
                return;
            }

            backendHandler.MakeBackendRequest(BackendURL.LoginDeviceUrl, 
                                              result =>
            {
                if (result.Success)
                {
                    // SaveLoginData runs before LogStatus is set, so LogTypeChanged handlers
                    // already see the new AccountId and token.
                    SelnoVioData loginData = SelnoVioData.CreateFromJson(result.Body);
                    SaveLoginData(loginData);
                    LogStatus = LoginType.OnlineDevice;
                    if (completeEvent != null)
                    {
                        completeEvent();
                    }
                }
                else
                {
                    if (failEvent != null)
                    {
                        failEvent();
                    }
                    // another connectivity check.. it has not reach the failed device login, should go as successful device login
                    else
                    {
						if (completeEvent != null)
						{
                        	completeEvent();
						}
                    }
                }
            },
                requestBody,
                IWWW2_HttpMethod.POST);
        }

        /// <summary>
        /// When a session is already valid, loginComplete runs at once without calling the social
        /// helper. Otherwise socialHelper.Login is asked for extraPermissions. A failure there
        /// reaches the caller only if loginFailed is given, so passing null makes a social failure
        /// silent.
        /// </summary>
        private void LoginSocialNetwork(Action loginComplete, Action loginFailed = null)
        {
            if (!socialHelper.IsSessionValid)
            {
                socialHelper.Login((success, message) =>
                {
                    if (success)
                    {
                        if (loginComplete != null)
                        {
                            loginComplete();
                        }
                    }
                    else // Not Success
                    {
                        // loginFailed (after device login) SHOULD BE NULL
                        // it will lead to duplicate EVENT CALL
                        // failed SOCIAL lead to device login ALREADY
                        // so should not do device login again
                        // if failed device login, then we NEED invoke the failed event
                        if (loginFailed != null)
                        {
                            loginFailed();
                        }
                    }
                }, extraPermissions);
            }
            else
            {
                if (loginComplete != null)
                {
                    loginComplete();
                }
            }
        }

        /// <summary>
        /// Sends the social helper's current access token together with the device id. Success
        /// marks OnlineSocial, and failure follows the same fallback to completeEvent as
        /// LoginByDevice.
        /// </summary>
        private void LoginByToken(Action completeEvent, Action failEvent = null)
        {
            SelnoVioRequestBody requestBody = new SelnoVioRequestBody();
            requestBody.accessToken = socialHelper.AccessToken;
            requestBody.deviceId = getDeviceId();

            backendHandler.MakeBackendRequest(BackendURL.LoginFacebookUrl, 
                                              result =>
            {
                if (result.Success)
                {
                    SelnoVioData loginData = SelnoVioData.CreateFromJson(result.Body);
                    SaveLoginData(loginData);
                    LogStatus = LoginType.OnlineSocial;
                    if (completeEvent != null)
                    {
                        completeEvent();
                    }
                }
                else
                {
                    Debug.Log("ERROR!!");
                    if (failEvent != null)
                    {
                        failEvent();
                    }
                    else
                    {
						if (completeEvent != null)
						{
                        	completeEvent();
						}
                    }
                }
            },
                requestBody,
                IWWW2_HttpMethod.POST);
        }

        #region Public Methods
        /// <summary>
        /// Order matters. backendHandler.Init comes first because every later request needs its
        /// engine. It passes no user id or token, so createWWW2 adds no Authorization header.
        /// SetDefaults raises LogTypeChanged(Offline) before the stored data replaces the defaults.
        /// isInitialising is set before socialHelper.Init so that Relogin waits instead of starting
        /// a second init.
        /// </summary>
        public void Init(string gameId, string gameToken, string gameVersion, bool isStraightToSocial = false)
        {
            this.isStraightToSocial = isStraightToSocial;

            // http://docs.unity3d.com/ScriptReference/SystemInfo-deviceUniqueIdentifier.html
            backendHandler.Init(engine,
                                gameId,
                                gameToken,
                                gameVersion,
                                null,
                                null,
                                null);

            SetDefaults();
            currentAccountData = localStorage.LoadUserData<AccountData>();
            accountDataList = localStorage.LoadUserData<AccountDataList>();
            isInitialising = true;
            socialHelper.Init(InitialisationPath);
        }

        /// <summary>
        /// Main Account System Initialisation point when starting a new game
        /// </summary>
        private void InitialisationPath()
        {
            //first of all. we should identify whether got internet or not
            if (!backendHandler.HasInternetConnectivity())
            {
                // Without connectivity InitComplete fires at once, no login is tried, and
                // LogStatus stays Offline.
                if (InitComplete != null)
                    InitComplete();
                //a. no internet DO NOTHING !!!!!
            }
            else if (isStraightToSocial)
                {
                    // Social login, then token login. The token login has no failEvent, so
                    // InitComplete fires once whether the social step or the token step fails or
                    // succeeds.
                    LoginSocialNetwork(()=>
                    {
                        LoginByToken(InitComplete);
                    }, InitComplete);
                }
            // else auto login
            // so code here will be auto login to device id!
            else
            {
                //paths to be followed:
                //b. If Local Account Exists and Was Logged In With Device
                if (IsDeviceLogin())
                    LoginByDevice(InitComplete);

                //c. If Local Account Exists And Was Logged In With Social Token
                else if (IsSocialLogin() || HasAccount())
                {
                    // A stored device account has already gone to LoginByDevice(InitComplete)
                    // above. This branch also covers a record marked social with a valid session
                    // but no account. It tries the stored token first. On failure it runs a fresh
                    // social login and a second token login, and falls back to a device login if
                    // the social login fails. Each final step has no failEvent, so InitComplete
                    // fires exactly once.
                    LoginByToken(InitComplete, () =>
                    {
                        LoginSocialNetwork(() => LoginByToken(InitComplete), () => LoginByDevice(InitComplete));
                    });
                }
                //d. None of paths were followed, therefore no Account Exists.
                else
                {
                    // With no account, InitComplete fires before the device login starts, so init
                    // does not wait for the server. That login's outcome arrives later as
                    // LoginComplete or LoginFailed.
                    if (InitComplete != null)
                        InitComplete();
                    LoginByDevice(LoginComplete, LoginFailed);
                }
            }
        }

        /// <summary>
        /// trialCount counts retries, not attempts. Passing 3 makes calls with 3, 2, 1 and 0, which
        /// is up to four requests. After the last failure it logs, ends the social session and
        /// calls eventFailed. The first success calls eventComplete.
        /// </summary>
        private void LoginTriesByToken(int trialCount, Action eventComplete, Action eventFailed = null)
        {
            LoginByToken(eventComplete, () =>
            {
                if (trialCount <= 0)
                {
                    Debug.LogError("Login Error, failed retrieving data!");
                    socialHelper.Logout();
                    if (eventFailed != null)
                    {
                        eventFailed();                        
                    }
                }
                else
                    LoginTriesByToken(trialCount - 1, eventComplete, eventFailed);
                
            });

        }

        /// <summary>
        /// Public Login method, before making an intentional login this function should be called
        /// </summary>
        /// 
        public void Login()
        {
            //if no connection, throw fail.
            if (backendHandler.HasInternetConnectivity())
            {
                // Initialises the social helper first if needed. A social login failure raises
                // LoginFailed. A social success starts the token retries, which end in
                // LoginComplete or LoginFailed.
                if (socialHelper.IsInitialised)
                {
                    LoginSocialNetwork(() => 
                    {
                        LoginTriesByToken(3, LoginComplete, LoginFailed);
                    }, LoginFailed);
                }
                else
                {
                    socialHelper.Init(() =>
                    {
                        LoginSocialNetwork(() => 
                        {
                            LoginTriesByToken(3, LoginComplete, LoginFailed);
                        }, LoginFailed);
                    });
                }
            }
            else
            {
                if (LoginFailed != null)
                    LoginFailed();
            }


        }


        /// <summary>
        /// Acts only while a social session is valid. The saved record is overwritten with
        /// placeholder defaults, while accountDataList is left as it is. LogoutComplete fires here
        /// and again when the automatic device login finishes, whether that login succeeds or
        /// fails.
        /// </summary>
        public void Logout()
        {
            if (socialHelper.IsSessionValid)
            {
                socialHelper.Logout();
                SetDefaults();
                localStorage.SaveUserData(currentAccountData);
                if (LogoutComplete != null)
                    LogoutComplete();
                LoginByDevice(LogoutComplete); //auto login device
            }
			else
            {
                if(LogoutFailed != null)
                {
                    LogoutFailed();
                }
            }
        }
        #endregion

        /// <summary>
        /// Does nothing when Offline. The social route passes no failure callback, so after four
        /// failed token attempts only the social logout happens.
        /// </summary>
        public void Relogin()
        {
            if (LogStatus == LoginType.OnlineDevice)
            {
                LoginByDevice(LoginComplete);
            }
            else if (LogStatus == LoginType.OnlineSocial)
            {
                MakeSureSocialIsInitialised(() =>
                {
                    if (socialHelper.IsSessionValid && !string.IsNullOrEmpty(socialHelper.AccessToken))
                    {
                        LoginTriesByToken(3, LoginComplete);
                    }
                    else
                    {
                        LoginSocialNetwork(() =>
                        {
                            LoginTriesByToken(3, LoginComplete);
                        });
                    }
                });
            }
        }

        /// <summary>
        /// After Init, the loop repeats on the calling thread until IsInitialised becomes true,
        /// then runs the callback. Before Init, it starts the social init with the callback
        /// instead.
        /// </summary>
        private void MakeSureSocialIsInitialised(Action afterSocialInitCallback)
        {
            if (isInitialising)
            {
                // waiting for initialization complete
                while(!socialHelper.IsInitialised)
                {
                }

                if (afterSocialInitCallback != null)
                { 
                    afterSocialInitCallback();
                }
            }
            else
            {
                // init it now
                socialHelper.Init(afterSocialInitCallback);
            }
        }

        /// <summary>
        /// The first usable Unity id is stored under "UniqueDeviceId" and never overwritten, but a
        /// usable id is returned as read. Example: first run reads A, stores it and returns A. A
        /// later run that reads the unusable value returns A. With nothing stored, the unusable
        /// value itself is returned, and the login paths then skip the request.
        /// </summary>
        private string getDeviceId()
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;

            // sometimes unity3d got this value, sometimes it got crazy value, different value per installation
            if(deviceId == INVALID_DEVICE_ID)
            {
                deviceId = PlayerPrefs.GetString("UniqueDeviceId", deviceId);
            }
            else if (!PlayerPrefs.HasKey("UniqueDeviceId"))
            {
                PlayerPrefs.SetString("UniqueDeviceId", deviceId);
                PlayerPrefs.Save();
            }

            return deviceId;
        }
    }
}
