using UnityEngine;
using System.Collections;

public class FBTestController : MonoBehaviour
{
	void Start()
	{
		InitializePPLSDK();
	}

	void InitializePPLSDK()
	{	
		GoldStore.StoreAssets = StoreAssetsData.GetInstance();

		PPLSDK.Init("bubble cubes",
		            string.Empty,
		            string.Empty,
		            GameConstants.GetServerUrl(),
		            PPLSDKInitCallback,
		            null);

	}

	void PPLSDKInitCallback(bool callbackReturn)
	{
		if(callbackReturn)
		{
			StartCoroutine("InitialLoadingRoutine");
		}
	}

	IEnumerator InitialLoadingRoutine()
	{
		// Initialize loader
		AdventureMapLoader.GetInstance();
		yield return 0; // Wait one frame

		// Load Player Profile
		PlayerProfile.GetInstance().Load();
		yield return 0;
		
		// Initialize FriendProgressHandler only if player is already logged in
		if(PPLSDK.IsLoggedIn)
		{
			FriendProgressHandler.GetInstance().Initialize();
		}
		yield return 0; // Wait one frame

		// Refresh UI components
		DCUIManager.Instance.RefreshUI();
	}

}
