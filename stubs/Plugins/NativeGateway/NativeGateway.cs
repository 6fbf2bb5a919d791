// Stand-in for the native-bridge plugin (BunchManager / NativeGateway) that hands calls to the phone's own code, e.g. the share sheet: calls are logged, nothing native runs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BunchManager
{
    public static void registerBunch(string bunchId)
    {
        Debug.Log("[NativeGateway stand-in] register " + bunchId);
    }
}

public static class NativeGateway
{
    public static void dispatchNativeGateway(string bunchId, string method, Dictionary<string, object> parameters)
    {
        string described = parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray()) + "}";
        Debug.Log("[NativeGateway stand-in] " + bunchId + "." + method + described + ": no native side");
    }
}
