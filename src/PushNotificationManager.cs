/*
 * Registers the device for Google Cloud Messaging push and reports the token to the backend once
 * per user and token. After a successful send, it keeps three values in persistent storage: the
 * game version at registration, the token, and a per-user "sent" flag. These let later launches
 * skip registration. PPLSDK calls Init after every backend rebuild.
 */
using UnityEngine;
using JsonFx.Json;
using System;

public class PPLNotificationServices
{
    public PPLNotificationServices() {}
}
public class PushNotificationManager : MonoBehaviour
{
    private const string registeredGameVersionKey = "RegisteredGameVersion";
    private const string registeredDeviceToken = "RegisteredDeviceToken";
    private const string doesAskForNotification = "DoesAskForNotification";

    private IBackendHandler backendHandler;
    
    private bool isDeviceTokenFound = false;
    
    /// <summary>
    /// Does nothing without a backend handler or a configured sender id. A token stored for the
    /// current game version is sent unless this user's sent flag is already set. Without a stored
    /// token, it registers with GCM and sends the token from the success event.
    /// </summary>
    public void Init(IBackendHandler backendHandler)
    {
        if (backendHandler == null)
        {
             return;
        }
        this.backendHandler = backendHandler;

        if (string.IsNullOrEmpty(PPLSDKConfig.inst.GCMSenderId))
        {
            return;
        }

        string registeredId = getRegisteredId();
        if (!string.IsNullOrEmpty(registeredId))
        {
            string key = getIsSentKey(backendHandler.GetUserID(), registeredId);
            int isSent = PersistentStorage.GetInt(key);
            if (isSent > 0)
            {
                return;
            }
            sendDeviceTokenToBackend(registeredId);
        }
        else
        {
            GoogleCloudMessagingManager.registrationSucceededEvent +=
                (regId) =>
                    {
                        DebugEx.Print(Channel.NotificationManager, "GCM Reg success : " + regId);
                        sendDeviceTokenToBackend(regId);
                    };

            GoogleCloudMessaging.register(PPLSDKConfig.inst.GCMSenderId);
        }
    }
    void OnApplicationPause(bool pause)
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// A stored token is reused only if it was saved under the current GameVersion. A version
    /// change yields an empty string, which forces a new registration.
    /// </summary>
    private string getRegisteredId()
    {
        string appVersion = PersistentStorage.GetString(registeredGameVersionKey);
        if (appVersion != PPLSDK.GameVersion)
        {
            return string.Empty;
        }
        return PersistentStorage.GetString(registeredDeviceToken);
    }

    /// <summary>
    /// Posts the token as an Android device to the endpoint, with {0} replaced by the user id. Only
    /// on success are the sent flag, version and token saved, so a failed send is retried on the
    /// next Init.
    /// </summary>
    private void sendDeviceTokenToBackend(string deviceToken)
    {
        if (backendHandler == null)
        {
            return;
        }
        requestBody body = new requestBody();
        body.deviceId = deviceToken;
        body.type = "android";
        string url = BackendURL.AddDeviceToken.Replace("{0}", backendHandler.GetUserID());
        DebugEx.Print(Channel.NotificationManager, "Sending DeviceToken " + deviceToken + " url:" + url);
        backendHandler.MakeBackendRequest(
            url,
            (result) =>
                {
                    if (result.Success)
                    {
                        string key = getIsSentKey(backendHandler.GetUserID(), deviceToken);
                        PersistentStorage.SetInt(key, 1);

                        PersistentStorage.SetString(registeredGameVersionKey, PPLSDK.GameVersion);
                        PersistentStorage.SetString(registeredDeviceToken, deviceToken);
                        DebugEx.Print(Channel.NotificationManager, "Success to send devicetoken ");
                    }
                    else
                    {
                        DebugEx.Print(Channel.NotificationManager, "Fail to send devicetoken ");
                    }
                },
            body, IWWW2_HttpMethod.POST);
    }

    internal class requestBody : IJsonSerializable
    {
        public string type = null;
        public string deviceId = null;
        public string ToJson()
        {
            return JsonWriter.Serialize(this);
        }
    }
    /// <summary>
    /// One flag per user and token pair, for example "IsSent:u1:t1", so another user on the same
    /// device still gets the token sent.
    /// </summary>
    private string getIsSentKey(string userId, string registeredId)
    {
        return string.Format("IsSent:{0}:{1}", userId, registeredId);
    }
}
