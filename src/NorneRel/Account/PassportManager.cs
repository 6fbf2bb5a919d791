/*
 * Runs the same login flow as AccountManager against a Passport server whose base URL and game
 * name come from ServicesConfig.inst, and keeps a single PassportData record in local storage.
 * Device and token logins both post a PassportLoginRequestBody to "{base}/{game}/login". They
 * differ only in whether id or facebook_token is filled. The reply's id and access_token are saved
 * and LogStatus is set. Init loads the stored record and starts the social helper, which continues
 * in InitialisationPath. There a stored social account is marked OnlineSocial without contacting
 * the server. GetUserData fetches user records for a batch of ids from the "users" endpoint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using JsonFx.Json;

namespace NorneRel.Account
{
    public class PassportManager : IAccountManager
    {
        /// <summary>
        /// Public because GetUserData hands arrays of it to callers. Field names must match the
        /// JSON keys.
        /// </summary>
        public class UserData
        {
            public string id;
            public string facebook_id;
            public string facebook_name;

            public UserData() { }
        }

        /// <summary>
        /// Login reply. Only id and access_token are read, and SaveLoginData stores both as
        /// strings.
        /// </summary>
        private class PassportLoginResult
        {
            public string id;
            public string access_token;

            public PassportLoginResult() { }

            public static PassportLoginResult CreateFromJson(string data)
            {
                return JsonReader.Deserialize<PassportLoginResult>(data);
            }
        }

		private class PassportGetUserRequest : IJsonSerializable
		{
            /// <summary>
            /// Starts empty and is replaced by the caller's array in GetUserData.
            /// </summary>
            public string[] ids = new string[0];

			public PassportGetUserRequest()
			{
			}

			public string ToJson()
			{
				return JsonWriter.Serialize(this);
			}
		}

		private class PassportGetUserResult
		{
            public UserData[] users;

			public PassportGetUserResult()
			{
			}

			/// <summary>
			/// Works in two steps. The body is parsed into a dictionary, the "users" value is
			/// written back to JSON, and that JSON is read as UserData[]. Returns null when the
			/// body does not parse to an object or lacks "users". Example: {"users":[{"id":"7"}]}
			/// gives one UserData with id "7".
			/// </summary>
			public static PassportGetUserResult CreateFromJson(string data)
			{
                Dictionary<string,object> jsonObj = JsonReader.Deserialize<Dictionary<string,object>>(data);

                if (jsonObj != null && jsonObj.ContainsKey("users"))
                {
                    string jsonUsers = JsonWriter.Serialize(jsonObj["users"]);
               
                    PassportGetUserResult passportResult = new PassportGetUserResult();
                    passportResult.users = JsonReader.Deserialize<UserData[]>(jsonUsers);
                    return passportResult;
                }
                    
                return null;
			}
		}        

        private class PassportLoginRequestBody : IJsonSerializable
        {
            public string id; //null if social login
            public string facebook_token; //null if device login
            public PassportDeviceInfo device;

            public PassportLoginRequestBody()
            {
            }

            /// <summary>
            /// Serializes, parses back into a dictionary, removes id and facebook_token when their
            /// value is null, and serializes again. device is always kept. Example: a device login
            /// for a new account sends only "device", and a token login sends "facebook_token" and
            /// "device".
            /// </summary>
            public string ToJson()
            {
                string jsonStr = JsonWriter.Serialize(this);

				Dictionary<string, object> jsonObj = JsonReader.Deserialize<Dictionary<string, object>>(jsonStr);

                // have to remove null fields because passport server follows exact pattern of json
                // so this code removes field with null values
                if (jsonObj["id"] == null)
                {
                    jsonObj.Remove("id");
                }

                if (jsonObj["facebook_token"] == null)
                {
                    jsonObj.Remove("facebook_token");
                }

                return JsonWriter.Serialize(jsonObj);
            }
        }

        /// <summary>
        /// Sent nested under the "device" key in every login body.
        /// </summary>
        private class PassportDeviceInfo
        {
            public string id;
            public string model;
        }

		/// <summary>
		/// Same wiring as AccountManager. SetDefaults makes AccountId return "NoId" before Init.
		/// </summary>
		public PassportManager(MonoBehaviour engine, ISocialHelper socialHelper, ILocalStorage localStorage, IBackendHandler backendHandler, string[] extraPermisssions = null)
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

        public string AccountId { get { return passportData.AccountId; } }
        /// <summary>
        /// Read live from the social helper rather than from the stored record. Returns an empty
        /// string when no helper was given.
        /// </summary>
        public string SocialId
        {
            get
            {
                if(socialHelper != null)
                {
                    return socialHelper.SocialUserId;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string AccessToken { get { return passportData.AccessToken; } }

        /// <summary>
        /// This manager has no item id or user name, so both always return an empty string.
        /// </summary>
        public string UserItemId { get { return string.Empty; } }
        public string SocialUserName { get { return string.Empty; } }
        private IBackendHandler backendHandler;
        private PassportData passportData;
        private ILocalStorage localStorage;
        private ISocialHelper socialHelper;
        private bool isStraightToSocial = false;
        private static string INVALID_DEVICE_ID = "cd9e459ea708a948d5c2f5a6ca8838cf";
        private MonoBehaviour engine;
        private string[] extraPermissions = null;

        private LoginType logStatus;

        //Used to return default values into account manager, this avoids null values when UI does a Query tring to.. say.. Get the current Account ID
        //Should not be used unless strictly necessary initially this was used for showing the false account ID
        private void SetDefaults()
        {
            // LogTypeChanged(Offline) fires before the record is replaced with "NoId", an empty
            // token and IsSocialLogin true.
            LogStatus = LoginType.Offline;
			passportData = new PassportData();
			passportData.GenerateDefaultData();
        }
        /// <summary>
        /// Checks if an account is already stored locally
        /// </summary>
        /// <returns>Local account status (false or true)</returns>
        private bool HasAccount()
        {
            return !string.IsNullOrEmpty(passportData.AccountId) && passportData.AccountId != "NoId";
        }

        private bool IsDeviceLogin()
        {
            return HasAccount() && !passportData.IsSocialLogin;
        }

        /// <summary>
        /// As in AccountManager, IsSocialLogin comes from the social session at reply time. Only
        /// the single record is saved.
        /// </summary>
        private void SaveLoginData(PassportLoginResult requestResult)
        {
            passportData.AccountId = requestResult.id;
            passportData.AccessToken = requestResult.access_token;
            passportData.IsSocialLogin = socialHelper.IsSessionValid;

            localStorage.SaveUserData(passportData);
        }

        private void LoginByDevice(Action completeEvent, Action failEvent = null)
        {
			PassportLoginRequestBody requestBody = new PassportLoginRequestBody ();

			requestBody.device = new PassportDeviceInfo ();
			requestBody.device.id = getDeviceId();
			requestBody.device.model = SystemInfo.deviceModel;

            // An id is sent only for a stored device account. Example: with AccountId "15" and
            // IsSocialLogin false, "15" is sent. If the same record is marked social, or the id is
            // "NoId", id is null and ToJson drops the key.
            requestBody.id = (passportData.AccountId.Equals("NoId") || passportData.IsSocialLogin) ? null : passportData.AccountId;
            requestBody.facebook_token = null;

            if(requestBody.device.id.Contains(INVALID_DEVICE_ID))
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

			// The URL joins the Passport base URL and the game name. Base "B" with game "G" gives
			// "B/G/login". The token login uses the same endpoint.
			backendHandler.MakeBackendRequest (
				string.Format ("{0}/{1}/login", ServicesConfig.inst.GetURL (ServicesConfigData.Server.Passport), ServicesConfig.inst.GameName), 
				result => {
					if (result.Success) {
						PassportLoginResult loginData = PassportLoginResult.CreateFromJson (result.Body);
						SaveLoginData (loginData);
						LogStatus = LoginType.OnlineDevice;
						if (completeEvent != null) {
							completeEvent ();
						}
					} else {
						if (failEvent != null) {
							failEvent ();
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
        /// id is always null, so the body carries only the social token and the device. If the
        /// social helper has no token, ToJson drops facebook_token too.
        /// </summary>
        private void LoginByToken(Action completeEvent, Action failEvent = null)
        {
			PassportLoginRequestBody requestBody = new PassportLoginRequestBody ();

			requestBody.device = new PassportDeviceInfo ();
			requestBody.device.id = getDeviceId();
			requestBody.device.model = SystemInfo.deviceModel;

			requestBody.id = null;
			requestBody.facebook_token = socialHelper.AccessToken;

			backendHandler.MakeBackendRequest(
				string.Format ("{0}/{1}/login", ServicesConfig.inst.GetURL (ServicesConfigData.Server.Passport), ServicesConfig.inst.GameName), 
                result => {
					if (result.Success) {
						PassportLoginResult loginData = PassportLoginResult.CreateFromJson (result.Body);
						SaveLoginData (loginData);
						LogStatus = LoginType.OnlineSocial;
						if (completeEvent != null) {
							completeEvent ();
						}
					} else {
						Debug.Log ("ERROR!!");
						if (failEvent != null) {
							failEvent ();
						} else {
							if (completeEvent != null) {
								completeEvent ();
							}
						}
					}
            },
                requestBody,
                IWWW2_HttpMethod.POST);

        }

        #region Public Methods
        /// <summary>
        /// Unlike AccountManager, no initialising flag is kept, and Relogin reads the social
        /// session directly.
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
			passportData = localStorage.LoadUserData<PassportData>();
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
                if (InitComplete != null)
                    InitComplete();
                //a. no internet DO NOTHING !!!!!
            }
            else if (isStraightToSocial)
            {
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
                else if (HasAccount())
                {
					// A stored account that is not a device account is taken as social. It is
					// marked OnlineSocial using the stored token, without a request.
					LogStatus = LoginType.OnlineSocial;
                    if(InitComplete != null)
					{
						InitComplete();
					}
                }
                //d. None of paths were followed, therefore no Account Exists.
                else
                {
                    // InitComplete fires before the device login starts. LoginComplete is passed
                    // without a failure callback, so it fires on success and on failure, and
                    // LoginFailed is not raised here.
                    if (InitComplete != null)
                        InitComplete();
                    LoginByDevice(LoginComplete);
                }
            }
        }

        /// <summary>
        /// Passing 3 means up to four token requests. After the last failure it ends the social
        /// session and calls eventFailed if given.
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
                // Initialises the social helper first if needed. Both a social failure and
                // exhausted token retries raise LoginFailed.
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
        /// With a valid session, logs out of the social network and continues. Without one, it
        /// refuses with LogoutFailed for a stored device account or the "NoId" placeholder. A
        /// stored social account with no live session still proceeds. Proceeding saves the
        /// defaults, raises LogoutComplete, and raises it again when the device login ends.
        /// </summary>
        public void Logout()
        {
            if (socialHelper.IsSessionValid)
            {
                socialHelper.Logout();
            }
            else
            {
                if (IsDeviceLogin() || passportData.AccountId.Equals("NoId"))
                {
                    if(LogoutFailed != null)
                    {
                        LogoutFailed();
                    }
                    return;
                }
            }

            SetDefaults();
            localStorage.SaveUserData(passportData);
            if (LogoutComplete != null)
                LogoutComplete();
            LoginByDevice(LogoutComplete); //auto login device
        }
        #endregion

        /// <summary>
        /// Does nothing when Offline. For social, it reuses a live session with a token. Otherwise
        /// it logs in to the social network first, and that step passes no failure callback.
        /// </summary>
        public void Relogin()
        {
            if (LogStatus == LoginType.OnlineDevice)
            {
                LoginByDevice(LoginComplete);
            }
            else if (LogStatus == LoginType.OnlineSocial)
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
            }
        }

		/// <summary>
		/// The callback receives the array only when it is non-empty. A failed request, an
		/// unparseable body, a missing "users" key or an empty list all yield null. The ids travel
		/// in a body attached to a GET request.
		/// </summary>
		public void GetUserData(string[] ids, Action<UserData[]> getUserDataCallback)
		{ 
            PassportGetUserRequest requestBody = new PassportGetUserRequest();
            requestBody.ids = ids;

            backendHandler.MakeBackendRequest(
                string.Format ("{0}/{1}/users", ServicesConfig.inst.GetURL (ServicesConfigData.Server.Passport), ServicesConfig.inst.GameName),
                result =>
            {
                if (result.Success)
                {
                    PassportGetUserResult userData = PassportGetUserResult.CreateFromJson(result.Body);
					if(getUserDataCallback != null)
					{
						if(userData != null && userData.users.Length > 0)
						{
							getUserDataCallback(userData.users);
						}
						else
						{
							getUserDataCallback(null);
						}
					}
                }
                else
                {
                    Debug.Log("ERROR!!");
                    if(getUserDataCallback != null)
					{
						getUserDataCallback(null);
					}
                }
            },
                requestBody,
                IWWW2_HttpMethod.GET);
		}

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
