/*
 * Cancels pending notifications at startup and on resume, and schedules them again whenever the
 * app is paused.
 */
using UnityEngine;

public class DCLocalNotifications : MonoBehaviour
{	
	void Awake()
	{
		DCNotificationManager.Instance.CancelAllNotification();
	}
	
	void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			DCNotificationManager.Instance.StartNotification();
		}
		else
		{
			DCNotificationManager.Instance.CancelAllNotification();
		}
	}
}
