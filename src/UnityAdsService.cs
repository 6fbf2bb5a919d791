/*
 * Adapts the Unity Advertisements API to IAdvertisingService. Init reads the game ID and zone from
 * the SDK config, then initialises the Unity SDK once if the platform supports it. Show checks
 * that the zone is ready and then plays an ad with the game paused. It turns the SDK's result into
 * an AdvertisingHandler.AdShowResult by its name. When no ad is ready, it reports Failed at once.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.Advertisements;

public class UnityAdsService : IAdvertisingService
{
    private string gameID;
    private string zoneID;

    public bool IsInitialized { get; private set; }

    public bool IsSupported { get; private set; }

    public bool IsShowing { get; private set; }

    public bool AllowPrecache
    {
        get { return Advertisement.allowPrecache; }
        set { Advertisement.allowPrecache = value; }
    }

    public UnityAdsService()
    {
    }

    public void Init(bool testMode = false)
    {
        // The config entry chosen is the one marked ANDROID, whatever Application.platform is.
        // With no such entry, Init returns before touching the SDK.
        var adInfo = PPLSDKConfig.inst.AdsInfo.FirstOrDefault(ad => ad.platform == PPLSDKConfig.PlatformType.ANDROID);
        if(!SetUnityAdsInformation(adInfo))
        {
            Debug.LogWarning("UnityAdsService.Init | No Ad Info item defined for current platform '" + Application.platform);
            return;
        }

        if (Advertisement.isSupported)
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(gameID, testMode);
            }
        }
        else
        {
            Debug.Log("UnityAdsService.Init | Platform not supported");
        }
    }

    public void Show(Action<AdvertisingHandler.AdShowResult> onCompleted)
    {
        if (Advertisement.isReady(zoneID))
        {
            // The SDK result is converted by its enum name through GetResult before reaching the
            // caller.
            Advertisement.Show(zoneID, new ShowOptions
            {
                pause = true,
                resultCallback = result =>
                {
                    var adResult = GetResult(result.ToString());
                    if (onCompleted != null)
                        onCompleted(adResult);
                }
            });
        }
        else
        {
            Debug.LogWarning("UnityAdsService.Show | Advertisement not ready. Are you connected to the internet?");
            // A missing ad reports Failed immediately, so callers are not left waiting for a
            // result.
            if (onCompleted != null)
                onCompleted(AdvertisingHandler.AdShowResult.Failed);
        }
    }

    public void Dispose()
    {
    }

    private AdvertisingHandler.AdShowResult GetResult(string resultString)
    {
        switch (resultString)
        {
            case "Failed":
                return AdvertisingHandler.AdShowResult.Failed;
            case "Skipped":
                return AdvertisingHandler.AdShowResult.Skipped;
            case "Finished":
                return AdvertisingHandler.AdShowResult.Completed;
        }

        // Any name other than the three listed also counts as Completed.
        return AdvertisingHandler.AdShowResult.Completed;
    }

    private bool SetUnityAdsInformation(PPLSDKConfig.AdsInfoItem adInfo)
    {
        if (adInfo == null)
            return false;

        this.gameID = adInfo.id;
        // An empty zone "" becomes null, null stays null, and a non-empty zone is kept as is.
        this.zoneID = (adInfo.zoneID != null && adInfo.zoneID.Length <= 0) ? null : adInfo.zoneID;

        return true;
    }
}
