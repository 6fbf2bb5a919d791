/*
 * A manual tester for the data center, driven by buttons that an IMGUI controller draws over a log
 * panel. InitializeCYROTO first requests a UTC server date. Its callback sets the store assets and
 * initialises PPLSDK, and the SDK callback then subscribes to the pull and push events, builds an
 * ONLINE progress module with an empty UserProgress, and sets DataCenterInitialized. The UI shows
 * the Pull, Save, Push and Refresh buttons only after that flag is set. Pull and push completion
 * both refresh the booster count shown in the UI. The controller copies every Unity log message
 * into its panel and trims the text when it grows large.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

using NorneRel;
using NorneRel.Data;
using NorneRel.Account;
using NorneRel.Utilities;
using NorneRel.Utilities.Mono;

#region Unit Test

public class CoreDataTester : MonoBehaviour
{
    // Attributes
    IDataCenter dataCenter = null;
    PlayerProgressDataModule playerProgress = null;

    public bool DataCenterInitialized { get; set; }
    public int PermanentBoosterCount { get; set; }
    public bool FBLoggedIn { get; set; }

    /// <summary>
    /// Only success is logged, but Refresh runs in both cases.
    /// </summary>
    void HandleOnPullFinishEvent(bool success)
    {
        if (success)
        {
            Debug.Log("Data Center Pull Completed. Success = " + success.ToString());
        }

        Refresh();
    }

    void HandleOnPushFinishEvent(bool success)
    {
        if (success)
        {
            Debug.Log("Data Center Push Completed. Success = " + success.ToString());
        }

        Refresh();
    }

    /// <summary>
    /// dataCenter stays null until the SDK callback runs, so destroying the object before init
    /// reaches here safely with nothing to remove.
    /// </summary>
    private void UnsubscribeDataCenter()
    {
        if (dataCenter != null)
        {
            dataCenter.OnPullFinishEvent -= HandleOnPullFinishEvent;
            dataCenter.OnPushFinishEvent -= HandleOnPushFinishEvent;
        }
    }

    private void OnDestroy()
    {
        UnsubscribeDataCenter();
    }

    // tester functions
    public void InitializeCYROTO()
    {
        DateTimeUtil dtu = DateTimeUtil.Inst;
        
        Action<string, string> initCompletedCallback = delegate(string result, string time)
        {
            GoldStore.StoreAssets = StoreAssetsData.GetInstance();
            
            Action<bool> ppSDKInitCompleteCallback = delegate(bool success)
            {
                // Detaching from any earlier data center first keeps a second Initialize press
                // from attaching the handlers twice.
                UnsubscribeDataCenter();
                dataCenter = Services.GetService<IDataCenter>();
                dataCenter.OnPullFinishEvent += HandleOnPullFinishEvent;
                dataCenter.OnPushFinishEvent += HandleOnPushFinishEvent;
        
                playerProgress = new PlayerProgressDataModule(dataCenter);
                playerProgress.SetSyncMode(SyncMode.ONLINE);
                // Refresh and Save read Data.PermanentBoosterList, so a fresh object is set before
                // the ready flag.
                playerProgress.Data = new UserProgress();
                    
                // The flag is set last so the UI enables its buttons only once playerProgress
                // exists.
                DataCenterInitialized = true;
            };
            
            // GAME_SERVER_URL (e.g. http://127.0.0.1:5000) points the tester at another server.
            string gameServer = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            PPLSDK.Init("JewelCubes", "YOUR_GAME_TOKEN", "00.00.00",
                string.IsNullOrEmpty(gameServer) ? "https://game-test.example" : gameServer, ppSDKInitCompleteCallback, null);
        };

        // The date string and time passed to the callback are not used; the request only sequences
        // the SDK init after it.
        dtu.GetDate(DateTimeUtil.TimeStandard.UTCServer, "dd/MM/yyyy", initCompletedCallback);
    }

    public void Pull()
    {
        dataCenter.Pull();
    }

    public void Save()
    {
        // Every press adds one more entry, so the count grows by one per Save.
        playerProgress.Data.PermanentBoosterList.Add("test_booster");
        playerProgress.Save();
    }

    public void Push()
    {
        dataCenter.Push();
    }

    public void Refresh()
    {
        // Requires playerProgress from init; the UI only calls this once DataCenterInitialized is
        // true.
        PermanentBoosterCount = playerProgress.Data.PermanentBoosterList.Count;
    }
}
#endregion

#region CoreDataTestUI

public class CoreDataUIController : MonoBehaviour
{
    #region Fields

    [SerializeField] CoreDataTester tester;

    private Vector2 scrollPosition = Vector2.zero;
    private string log = string.Empty;

    private float hScale;
    private float wStart;

    private string stackTrace;
    private LogType logType;

    /// <summary>
    /// This is the design resolution that OnGUI scales from, so all rects below are in 640x480
    /// units.
    /// </summary>
    private float nativeWidth = 640;
    private float nativeHeight = 480;

    #endregion

    #region Monobehaviours

    private void Awake()
    {
        // Routes each Unity log message to HandleLog; OnDestroy clears the callback again.
        Application.RegisterLogCallback(new Application.LogCallback(HandleLog));
    }

    private void OnDestroy()
    {
        Application.RegisterLogCallback(null);
    }

    private void Update()
    {
        // Once the log passes 30000 characters the first 10000 are dropped, e.g. 30012 becomes
        // 20012, possibly cutting mid-line.
        if (log.Length > 30000)
        {
            log = this.ClearLines(log);
        }
    }

    private void OnGUI()
    {
        // For example, a 1280x960 screen gives ratios of 2 and 2, so every rect is drawn at double
        // size.
        float hRatio = Screen.width / nativeWidth;
        float vRatio = Screen.height / nativeHeight;

        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity,
            new Vector3(hRatio,vRatio, 1));

        GUILayout.BeginArea(new Rect(200, 140 - 14, 420, 340));

        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(420), GUILayout.Height(340));
        GUIStyle style = new GUIStyle();
        style.fontSize = 15;
        GUILayout.Label(log, style);
        GUILayout.EndScrollView();

        GUILayout.EndArea();

        // Because of the else-if chain, a clicked button stops the buttons after it from being
        // drawn in that pass, and each pass runs at most one action.
        if (GUI.Button(new Rect(27, 160, 145, 30), "Initialize CYROTO"))
        {
            tester.InitializeCYROTO();
        }
        else if (tester.DataCenterInitialized && GUI.Button(new Rect(27, 195, 145, 30), "Pull"))
        {
            tester.Pull();
        }
        else if (tester.DataCenterInitialized &&
                 (GUI.Button(new Rect(27, 160 + 35 * 2, 145, 30), "Save")))
        {
            tester.Save();
        }
        else if (tester.DataCenterInitialized &&
                 (GUI.Button(new Rect(27, 160 + 35 * 3, 145, 30), "Push")))
        {
            tester.Push();
        }
        else if(tester.DataCenterInitialized &&
                 GUI.Button(new Rect(27, 160 + 35 * 4, 145, 30), "Refresh Display"))
        {
            tester.Refresh();
        }
        else if (GUI.Button(new Rect(27, 160 + 35 * 5, 145, 30), "Clear Console"))
        {
            log = string.Empty;
        }

        // Shows the value last stored by Refresh, not a live count.
        GUI.Label(new Rect(27, 160 + 35 * 6, 145, 30), "Booster count: "
            + tester.PermanentBoosterCount);
    }

    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        this.stackTrace = stackTrace;
        log = log + logString + "\n";
        // An infinite y scrolls the view to the bottom, so the newest line stays visible.
        scrollPosition = new Vector2(scrollPosition.x, Mathf.Infinity);
    }

    #endregion

    #region Private methods

    private string ClearLines(string txt)
    {
        System.Text.StringBuilder s = new System.Text.StringBuilder(txt);

        // Takes the first 10000 characters off the front; Update only calls this with more than
        // 30000, so the length is always enough.
        for (int i = 0; i < (10000); i++)
        {
            s.Remove(0, 1);
        }
        return s.ToString();
    }

    #endregion
}
#endregion
