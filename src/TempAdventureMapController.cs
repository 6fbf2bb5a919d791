/*
 * Sets up a debug level picker for the adventure map. Start caps the frame rate and disables the
 * level dropdown, then either runs the SDK init callback at once, when a static flag shows init
 * already happened, or schedules the SDK init one second later. The callback sets that flag, fills
 * the dropdown with level names, enables it and frees memory. Play stores the chosen entry's
 * position as the selected level and loads the in-game loader scene.
 */
using UnityEngine;

public class TempAdventureMapController : MonoBehaviour
{
    [SerializeField]
    private UIPopupList levelPopupList;

    private void Start()
    {
        Application.targetFrameRate = 60;
        levelPopupList.enabled = false;

        // The flag is static, so it outlives this scene; on later visits the SDK init is skipped
        // and the callback runs directly.
        if (PPLSDK_INIT)
        {
            PPLSDKInitCallback(true);
        }
        else
        {
            // Invoke finds the method by its name string, so renaming InitializePPLSDK breaks this
            // call without a compile error.
            Invoke("InitializePPLSDK", 1.0f);
        }
        
    }
    private static bool PPLSDK_INIT = false;

    private void InitializePPLSDK()
    {
        
        PPLSDK.Init("diggy cubes",
                    string.Empty,
                    string.Empty,
                    GameConstants.GetServerUrl(),
                    PPLSDKInitCallback,
                    null);
    }

    private void PPLSDKInitCallback(bool callbackReturn)
    {
        PPLSDK_INIT = true;

        AdventureMapLoader.GetInstance();
        InitializePopupContents();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    private void InitializePopupContents()
    {
        levelPopupList.items.Clear();

        var rawLevelDataList = AdventureMapLoader.GetInstance().RawDcLevelDataList;
        var adventureData = AdventureMapLoader.GetInstance().AdventureDataProperty;

        int firstLevelId = adventureData[0].FirstLevelId;
        int lastLevelId = adventureData[0].LastLevelId;

        // Walking IDs in the outer loop lists names in ID order, whatever their order in the raw
        // list; a repeated ID adds its name once per match.
        for (int i = firstLevelId; i <= lastLevelId; i++)
        {
            foreach (var rawLevelData in rawLevelDataList)
            {
                if (rawLevelData.numericalID == i)
                {
                    levelPopupList.items.Add(rawLevelData.levelName);
                }
            }
        }

        if (levelPopupList.items.Count > 0)
        {
            levelPopupList.value = levelPopupList.items[0];
        }

        levelPopupList.enabled = true;
    }

    public void OnPlayClicked()
    {
        string levelName = levelPopupList.value;
        int index = levelPopupList.items.IndexOf(levelName);

        // This is the 1-based dropdown position, not the level's numerical ID: with IDs 5 to 7,
        // picking the first item stores 1.
        PlayerProfile.GetInstance().SelectedLevel = index + 1;

        SceneTransitionManager.ChangeScene("IngameLoader", false);
    }

    public void OnGCClicked()
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
