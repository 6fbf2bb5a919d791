/*
 * Test button handler that sends the fresh app-open analytics event and logs the click.
 */
using UnityEngine;


public class FlurryTestController : MonoBehaviour
{
    public FlurryTestController()
    {
    }
	public void OnSendEventClick ()
	{
		AnalyticsManager.GetInstance().GetAnalytics().OpenAppFresh();
		Debug.Log("Send Event Clicked!");
	}
}
