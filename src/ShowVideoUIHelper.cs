using System;
using UnityEngine;

public class ShowVideoUIHelper :  MonoBehaviour
{
    private const string VIDEO_REWARD_ID = "";

    private Action onCompleteAction = null;

	/// <summary>
	/// Show a OBRAVO Video Advertisement.
	/// </summary>
	/// <param name="pOnCompleteAction">
	/// On complete action will be invoked when the player finishes watching the ad.
	/// </param>
	public void ShowAd(Action pOnCompleteAction)
	{
        onCompleteAction = pOnCompleteAction;
        PPLSDK.ShowAd(OnShowAdComplete);
                    
	}

    void OnShowAdComplete(AdvertisingHandler.AdShowResult showResult)
    {
        if (showResult == AdvertisingHandler.AdShowResult.Completed)
        {
            if (!string.IsNullOrEmpty(VIDEO_REWARD_ID))
            {
                PPLSDK.GoldStore.RewardManager.RedeemReward(VIDEO_REWARD_ID);
            }

            if (onCompleteAction != null)
            {
                onCompleteAction();
            }
        }
    }
}
