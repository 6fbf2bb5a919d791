using UnityEngine;
using System;

/// <summary>
/// Tells whether the device can reach the internet. CheckInternetConnection also tells the player
/// when it cannot, and calls back once that notice is dismissed.
/// </summary>
public static class NetworkConnectivity
{
    private const string NO_CONNECTION_MESSAGE = "No internet connection.\nPlease check your connection and try again.";

    public static bool HasAvailableInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static bool CheckInternetConnection(Action onDismiss = null)
    {
        if (HasAvailableInternetConnection())
        {
            return true;
        }

        NotificationDialog dialog = (NotificationDialog) DialogBuilder.Create(DialogBuilder.DialogType.NOTIFICATION);
        dialog.SetMessage(NO_CONNECTION_MESSAGE);
        if (onDismiss != null)
        {
            dialog.SetOnDismissListener(onDismiss);
        }
        return false;
    }
}
