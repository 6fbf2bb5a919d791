// Stand-in for Prime31's Etcetera plugin for Android (local notifications): accepts the calls and logs them; no notification is shown.
using UnityEngine;

public static class EtceteraAndroid
{
    private static int lastNotificationId;

    /// <summary>Logs the notification and returns a new id for it.</summary>
    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, string smallIcon = null, string largeIcon = null)
    {
        lastNotificationId++;
        Debug.Log("[Etcetera stand-in] notification " + lastNotificationId + " in " + secondsFromNow + " s: " + title + " / " + subtitle);
        return lastNotificationId;
    }

    public static void cancelNotification(int notificationId)
    {
        Debug.Log("[Etcetera stand-in] cancel notification " + notificationId);
    }
}
