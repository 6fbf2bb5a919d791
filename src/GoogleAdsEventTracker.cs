/*
 * Forwards purchases, credit spending, tutorial completion and level retry counts to Google
 * Analytics through the injected GoogleAnalyticsV3 instance. In development builds every reporting
 * method returns before logging anything. Members with empty bodies report nothing.
 */
using UnityEngine;

public class GoogleAdsEventTracker : IAdsEventTracker
{
    private GoogleAnalyticsV3 analytic;

    public GoogleAdsEventTracker(GoogleAnalyticsV3 analytic)
    {
        this.analytic = analytic;
    }
    
    public void ActivateApp()
    {
    }

    public void AchievedLevel(string level)
    {
    }
    
    public void Purchase(string transactionId, string productId, double price)
    {
        // Development builds return here so test purchases never reach the analytics data.
        if (Debug.isDebugBuild)
        {
            return;
        }
        
        // Product id serves as both item name and SKU, with quantity 1 and USD prices.
        analytic.LogItem(transactionId, productId, productId, "HardCurrency", price, 1, "USD");
        // Affiliation is fixed to "Gold Shop", with zero tax and shipping.
        analytic.LogTransaction(transactionId, "Gold Shop", price, 0d, 0d, "USD");
    }

    public void SpentCredits(float value, string contentType, string contentId = null)
    {
        if (Debug.isDebugBuild)
        {
            return;
        }
        
        analytic.LogEvent(new EventHitBuilder().SetEventCategory("UserAction").
            SetEventAction("SpentCredit : "+ contentType).
            SetEventValue((long)(int)value));
    }

    public void UnlockAchievement(string description)
    {
    }

    public void ViewedScreen(string screenName)
    {
    }
    
    public void ViewedContent(string contentType, string contentId = null, float? price = null)
    {
    }


    public void CompletedTutorial()
    {
        if (Debug.isDebugBuild)
        {
            return;
        }
        analytic.LogEvent(new EventHitBuilder().SetEventCategory("UserAction").
            SetEventAction("CompletedTutorial"));
    }

    public void LastLevelRetryCount(int count)
    {
        if (Debug.isDebugBuild)
        {
            return;
        }
        analytic.LogEvent(new EventHitBuilder().SetEventCategory("UserAction").
            SetEventAction("LastLevelRetryCount").
            SetEventValue(count));
    }
}
