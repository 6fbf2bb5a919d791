/*
 * Manages a pool of ad services keyed by Type and forwards Show calls to the one chosen as active.
 * Initialize creates the pool and must run before RegisterService or InitAdService. InitAdService
 * picks a registered service, makes it active and initialises it once. SendAdvertisingToken posts
 * the device advertising ID to the backend, so SetBackendHandler has to be called first. Dispose
 * disposes every pooled service and drops both the pool and the active service.
 */
using System;
using System.Collections.Generic;

public class AdvertisingHandler : IAdvertisingHandler
{
    #region Enumerators

    /// <summary>
    /// Common result codes for all services; UnityAdsService maps its SDK results onto these.
    /// </summary>
    public enum AdShowResult
    {
        Failed,
        Skipped,
        Completed
    }

    #endregion
    #region Private attributes

    private bool initialized;
    private IBackendHandler backendHandler;
    private IAdvertisingService activeAdService;
    private Dictionary<Type, IAdvertisingService> adServicePool;

    #endregion

    #region IAdvertisingHandler Interface Implementation

    public void Initialize()
    {
        if (initialized)
            return;

        initialized = true;

        // The pool exists only from here on; RegisterService and InitAdService index it directly.
        adServicePool = new Dictionary<Type, IAdvertisingService>();
    }

    public void SendAdvertisingToken()
    {
        if (backendHandler == null)
        {
            UnityEngine.Debug.LogError("AdvertisingHandler.SendAdvertisingToken | backendHandler cannot be null!");
            return;
        }

        string adsID = UniqueIdentifiers.Inst.GetAdvertisingID();
        string url = string.Format(BackendURL.AdvertisingToken, backendHandler.GetUserItemID());
        AdvertisingTokenRequest postData = new AdvertisingTokenRequest(adsID);

        // No callback is passed, so the outcome of this post is never observed.
        backendHandler.MakeBackendRequest(url, null, postData, IWWW2_HttpMethod.POST);
    }

    public void SetBackendHandler(IBackendHandler backendHandler)
    {
        this.backendHandler = backendHandler;
    }

    public void RegisterService(Type type, IAdvertisingService adService)
    {
        if (adServicePool.ContainsKey(type))
        {
            // A duplicate registration keeps the first service and ignores the new one.
            UnityEngine.Debug.LogWarning("AdvertisingHandler.RegisterService | Ad Service of type '" + type.ToString() + "' already registered.");
            return;
        }

        adServicePool.Add(type, adService);
    }

    public void InitAdService(Type type, bool testMode = false)
    {
        if (!adServicePool.ContainsKey(type))
        {
            UnityEngine.Debug.LogError("AdvertisingHandler.InitAdService | Ad Service of type '" + type.ToString() + "' not registered.");
            return;
        }

        // The service becomes active even when it was already initialised; Init runs only on its
        // first activation.
        activeAdService = adServicePool[type];
        if (!activeAdService.IsInitialized)
        {
            activeAdService.Init(testMode);
        }
    }

    #endregion

    public void Show(Action<AdShowResult> onCompleted)
    {
        // With no active service, onCompleted is never invoked.
        if (activeAdService != null)
        {
            activeAdService.Show(onCompleted);
        }
    }

    public void Dispose()
    {
        if (adServicePool != null && adServicePool.Count > 0)
        {
            foreach (var ad in adServicePool)
            {
                ad.Value.Dispose();
            }

            adServicePool.Clear();
        }
        adServicePool = null;
        activeAdService = null;
    }
    class AdvertisingTokenRequest : IJsonSerializable
    {
        public string advertisingToken;


        public AdvertisingTokenRequest(string adsToken)
        {
            this.advertisingToken = adsToken;
        }

        public string ToJson()
        {
            // JsonFx writes the public field, producing an object with a single advertisingToken
            // property.
            string temp = JsonFx.Json.JsonWriter.Serialize(this);
            return temp;
        }
    }
}
