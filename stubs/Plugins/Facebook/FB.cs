// Stand-in for the Facebook Unity SDK: the static FB class. It initialises and never logs in; calls that need a user answer with an error through their callbacks; Canvas payments answer unpaid.
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public static class FB
{
    private const string NoUserError = "Facebook is not available: no user is logged in";

    public static bool IsInitialized { get; private set; }

    public static bool IsLoggedIn
    {
        get { return false; }
    }

    public static string UserId
    {
        get { return ""; }
    }

    public static string AccessToken
    {
        get { return ""; }
    }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        Debug.Log("[Facebook stand-in] initialised (no user will log in)");
        if (onInitComplete != null)
            onInitComplete();
    }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        Debug.Log("[Facebook stand-in] login refused: " + scope);
        Answer(callback, "Facebook login is not available");
    }

    public static void Logout()
    {
    }

    public static void ActivateApp()
    {
        Debug.Log("[Facebook stand-in] ActivateApp");
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        Debug.Log("[Facebook stand-in] API " + method + " " + query + ": " + NoUserError);
        Answer(callback, NoUserError);
    }

    public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Debug.Log("[Facebook stand-in] AppRequest " + actionType + " " + objectId + ": " + NoUserError);
        Answer(callback, NoUserError);
    }

    public static void AppRequest(string message, OGActionType actionType, string objectId, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Debug.Log("[Facebook stand-in] AppRequest " + actionType + " " + objectId + ": " + NoUserError);
        Answer(callback, NoUserError);
    }

    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Debug.Log("[Facebook stand-in] AppRequest: " + NoUserError);
        Answer(callback, NoUserError);
    }

    private static void Answer(FacebookDelegate callback, string error)
    {
        if (callback != null)
            callback(new FBResult("", error));
    }

    public static class AppEvents
    {
        public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook stand-in] app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook stand-in] purchase event " + logPurchase + " " + currency + Describe(parameters));
        }

        private static string Describe(Dictionary<string, object> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return "";
            var parts = new List<string>();
            foreach (KeyValuePair<string, object> pair in parameters)
                parts.Add(pair.Key + "=" + pair.Value);
            return " {" + string.Join(", ", parts.ToArray()) + "}";
        }
    }

    public static class Canvas
    {
        /// <summary>Payments answer unpaid, always.</summary>
        public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                               string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate callback = null)
        {
            Debug.Log("[Facebook stand-in] Canvas.Pay " + product + " answered unpaid");
            Answer(callback, "Facebook payments are not available");
        }
    }
}
