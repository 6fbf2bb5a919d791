using UnityEngine;

/// <summary>
/// Contains static data regarding the PPLSDK module
/// See PPLSDKConfig for data that is subject to change in production
/// </summary>
public class PPLSDKBundleData 
{	
	#region Public Members
    public static string CoreVersion = "1.04.01";
    	#endregion	
}
