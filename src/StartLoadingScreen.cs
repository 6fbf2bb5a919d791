/*
 * Runs the start-up sequence before the first playable screen. Start sets the frame rate, installs
 * a shortcut and configures the SDK for staging or production. The SDK's init callback loads the
 * profile and starts InitialLoadingRoutine, which spreads managers, analytics, ads, sound and
 * save-data fixes over frames, then shows a loading screen or chapter cutscene that ends in
 * LoadNextLevel.
 */
using UnityEngine;
using System.Collections;

public class StartLoadingScreen : MonoBehaviour
{
    [SerializeField] private float delayTransition = 2.5f;
    private bool allowTransition;

    void Start()
    {
		Debug.Log("UDID: " + SystemInfo.deviceUniqueIdentifier);
		
        //run app at 60fps
        Application.targetFrameRate = 60;

        ShortcutInstaller.GetInstance().InstallShortcut();

        InitializePPLSDK();
    }   
	
	void InitializePPLSDK()
	{
		GoldStore.StoreAssets = StoreAssetsData.GetInstance();
		
		DCGachaponDataManager.GetInstance();

		if(Debug.isDebugBuild)
			PPLSDKConfig.inst.TargetServer = PPLSDKConfigData.Environment.Staging;
		else
			PPLSDKConfig.inst.TargetServer = PPLSDKConfigData.Environment.Production;

		PPLSDK.Init("YOUR_GAME_ID", GameConstants.GAME_TOKEN, Main.APP_VERSION_STRING, GameConstants.GetServerUrl(), PPLSDKInitCallback);
		
		SoundManager.Instance.PreCacheSounds();
	}

	void PPLSDKInitCallback(bool callbackReturn)
	{
        PlayerProfile.GetInstance();

		// InitialLoadingRoutine starts only once the SDK calls back from Init.
		StartCoroutine("InitialLoadingRoutine");
	}

    IEnumerator InitialLoadingRoutine()
    {
		AdventureMapLoader.GetInstance();
        // Each yield return 0 resumes on the next frame, spreading start-up work over several
        // frames.
        yield return 0;

        AnalyticsManager.GetInstance().Initialize();
        yield return 0;
		
		AnalyticsManager.GetInstance().InitializeAdTrackers();
		yield return 0;

		PPLSDK.RegisterAdService(typeof(UnityAdsService), new UnityAdsService());
		yield return 0;
		
        // The login analytics event and friend progress run only for a player already logged in.
        if (PPLSDK.IsLoggedIn)
		{
			AnalyticsManager.GetInstance().GetAnalytics().DCFBLogin();
			FriendProgressHandler.GetInstance().Initialize();
		}
		
		PlayerProfile.GetInstance().LoadSoundProfile();
		BeginPlayingBGM();
		yield return 0;

        TutorialPool tuto = TutorialPool.Instance;

		// Initialize NPC Manager
		NPCDataManager.Instance.LoadNPCs();
		yield return 0;

		DailyRewardsManager.Instance.LoadDailyRewards();

		// Last unlocked level 1 is treated as a new player: structure owners are set to 0, mystery
		// box, structure, tutorial and dialog data are reset, PlayerPrefs are wiped, then player
		// save data is reset.
		if (PlayerProfile.GetInstance().GetLastUnlockedLevel() == 1)
		{
			DCStructureDataManager.GetInstance().ForEach((_id, data) =>
			{
				PlayerProfile.GetInstance().SetStructureOwnerFreed(_id, 0);
				return false;
			});

			DCMysteryBoxDataManager.GetInstance().ResetMysteryBoxData();
			DCStructureDataManager.GetInstance().ResetStructureData();
			PlayerProfile.GetInstance().ResetAllTutorials(); // reset all tutorials for new players
			NPCDataManager.Instance.ResetAutoDialogs(); // Reset NPC Auto dialogs on device
			DCGachaponDataManager.GetInstance().ResetAutoDialogs(); // Reset Ceryl Auto dialogs on device
			PlayerPrefs.DeleteAll(); // delete all device saved data.
			PlayerProfile.GetInstance().ResetPlayerSaveData(); // reset player data
		}
		else
		{
			// For a player already equipping more than two PUBs, extraPUBSlot becomes 1 and the
			// BuyPUBThirdSlot tutorial is marked complete, so this runs only once.
			if(!PlayerProfile.GetInstance().IsTutorialComplete("BuyPUBThirdSlot") && PlayerProfile.GetInstance().GetCurrentlyEquippedPubs() != null
				&& PlayerProfile.GetInstance().GetCurrentlyEquippedPubs().Length > 2)
			{
				PlayerProfile.GetInstance().GetPlayerSavedData().Data.extraPUBSlot = 1;
				PlayerProfile.GetInstance().Save();
				PlayerProfile.GetInstance().SetTutorialComplete("BuyPUBThirdSlot");
			}
			
			if(!PlayerProfile.GetInstance().IsTutorialComplete("IntroduceBubblePedia") || !PlayerProfile.GetInstance().IsTutorialComplete("IntroduceBubblePediaScene"))
			{
				if(PlayerProfile.GetInstance().GetListOfPubInInventory() != null)
				{
					for(int i = 0; i < PlayerProfile.GetInstance().GetListOfPubInInventory().Length; i++)
					{
						DCGachaponData data = DCGachaponDataManager.GetInstance().GetGachaponData(PlayerProfile.GetInstance().GetListOfPubInInventory()[i]);
						int lvl = PlayerProfile.GetInstance().GetGachaponLevel(PlayerProfile.GetInstance().GetListOfPubInInventory()[i]);
						// chargeUpTime is indexed by level minus one, so level 1 reads entry 0;
						// the first owned item above 4 sets maxMana to 5, marks both tutorials
						// complete and ends the loop.
						if(data.chargeUpTime[lvl - 1] > 4)//greater than the default 4 turns
						{
							PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana = 5;
							PlayerProfile.GetInstance().Save();
							PlayerProfile.GetInstance().SetTutorialComplete("IntroduceBubblePedia");
							PlayerProfile.GetInstance().SetTutorialComplete("IntroduceBubblePediaScene");
							break;
						}
					}
				}
			}
			
			int lastLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
			
			// Marks level tutorials complete for levels 1 to lastLevel minus 2: with lastLevel 5
			// the loop covers 1, 2 and 3.
			for(int i = 1; i < (lastLevel - 1); i++)
			{
				if(TutorialPool.Instance.GetLevelTutorial(("" + i)) != null
				   && !PlayerProfile.GetInstance().IsTutorialComplete(("Level_" + i)))
				{
					PlayerProfile.GetInstance().SetTutorialComplete(("Level_" + i));
				}
			}
		}
		yield return 0;
		
		// Chapter 1 players at level 2 or below get the plain loading screen, others the cutscene
		// of their chapter, such as CutsceneChapter3; both then call LoadNextLevel.
		if (PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs == 1 && PlayerProfile.GetInstance().GetLastUnlockedLevel() <= 2)
            BCTransitionHandler.Instance.ShowLoadingScreen(LoadNextLevel);
        else
            BCTransitionHandler.Instance.ShowCutsceneScreen(LoadNextLevel, "CutsceneChapter" + PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs, true);
    }
	
	void LoadNextLevel()
	{
		AnalyticsManager.GetInstance().GetAnalytics().FunnelStartBC();
		
		// Level 3 or above goes to the adventure map; levels 1 and 2 go to the in-game loader.
		bool changeChapter = PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2;
		string sceneNextScene = (changeChapter)? "AdventureMap_BC2" : "IngameLoader";

        if (!changeChapter)
        {
            // Selection and chapter are set before the load so IngameLoaderScreen picks up this
            // SelectedLevel.
            AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            PlayerProfile.GetInstance().SelectedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = 1;
            PlayerProfile.GetInstance().SetMapTutorialComplete(false);
            if (Application.HasProLicense())
                Application.LoadLevelAsync(sceneNextScene);
            else
                Application.LoadLevel(sceneNextScene);
			
			// These analytics run only on the level 1 and 2 path.
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.LoadingScreen;
			AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();
        }
		else
		{
			if(Application.HasProLicense())
				Application.LoadLevelAsync(sceneNextScene);
			else
				Application.LoadLevel(sceneNextScene);
		}
	}
	
	void BeginPlayingBGM()
    {
        bool playMusic = PlayerProfile.GetInstance().MusicEnabled;
		// With music off, the ocean background music is stopped instead.
		if(playMusic)
		{
			DCSoundManager.GetInstance().PlayAdventureMapBgm();
        }
        else
            DCSoundManager.GetInstance().StopOceanCubesBGM();
    }

	public void OnBackgroundTap()
	{
	}
}
