// Stand-in for the Google Analytics V3 Unity plugin: accepts the hits and logs them.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public string bundleVersion;

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("[Google Analytics stand-in] event " + builder);
    }

    public void LogItem(string transId, string name, string sku, string category, double price, long quantity, string currencyCode)
    {
        Debug.Log("[Google Analytics stand-in] item " + transId + " " + name + " " + sku + " " + category + " " + price + " x" + quantity + " " + currencyCode);
    }

    public void LogTransaction(string transId, string affiliation, double revenue, double tax, double shipping, string currencyCode)
    {
        Debug.Log("[Google Analytics stand-in] transaction " + transId + " " + affiliation + " " + revenue + " " + currencyCode);
    }
}
