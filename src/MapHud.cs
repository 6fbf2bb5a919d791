/*
 * Map-screen HUD showing gold, hearts, mail count and the equipped gachapon, with buttons that
 * lead to other screens. The first Show does one-time setup: it starts the mail stopwatch, sets
 * gold and hearts, and hooks the heart timer to UpdateHearts. Every Show then refreshes mail and
 * the gachapon, and plays the SHOW tween only when willAnimateOnShow is set. Each button plays
 * HIDE and, in its completion callback, shows its target screen, sets willAnimateOnShow so the
 * next Show animates in again, and stops the mail stopwatch. Update polls the mail count roughly
 * once a minute while logged in.
 */
using UnityEngine;
using System.Diagnostics;
using Debug=UnityEngine.Debug;
using System.Collections.Generic;

public class MapHud : DCUIComponent 
{
	#region Inspector Variables
	
	[SerializeField] private GameObject container;
	[SerializeField] private MapHearts mapHearts;
	[SerializeField] private HeartTimer heartTimer;
	[SerializeField] private TweenCreatorBundle tweenBundle;
	
	[SerializeField] private UILabel goldCount;
	[SerializeField] private UILabel mailCount;
	
	[SerializeField] private Transform mapHudGachaponDisplayParent;
	[SerializeField] private UILabel gachaponLevelLabel;
	
	#endregion

	#region Member Variables

	/// <summary>
	/// Starts true so the first Show animates. Every HIDE path sets it back to true, and Show
	/// clears it after starting the SHOW tween.
	/// </summary>
	private bool willAnimateOnShow = true;
	private Stopwatch mailUpdateTimer;
	/// <summary>
	/// Guards the one-time setup in Show so the heart timer callback is registered once.
	/// </summary>
	private bool didInitialize;

	#endregion

	#region MonoBehaviour Functions
	
	protected override void Awake()
	{
		base.Awake();
		
		DCSoundManager.GetInstance().PlayAdventureMapBgm();
		this.mailUpdateTimer = new Stopwatch();
		
		
		if(this.mailCount != null)
			this.mailCount.text = "0";
	}
	
	protected override void Start () 
	{
		base.Start();
		
		if(EggHatchingScreenCommunicator.GetInstance().isFromHatchingScreen == true) 
		{
			// The flag is cleared before OnShopClick, so arriving from the hatching screen opens
			// the shop only once.
			EggHatchingScreenCommunicator.GetInstance().isFromHatchingScreen = false;	// reset
			
			OnShopClick();
		}		
	}
	
	private void OnDestroy()
	{
		this.container = null;
		
		
		this.tweenBundle.StopAllSequences();
		this.tweenBundle = null;
		
		this.mailUpdateTimer.Stop();
		this.mailUpdateTimer = null;
	}
	
	private void Update () 
	{
		this.CheckForMailUpdate();
	}
	
	#endregion

	#region Class Functions

	/// <summary>
	/// Rebuilds the gachapon display. It removes all existing children, then loads
	/// "Prefabs/Gachapon/&lt;id&gt;", adding "_MAX" once the level reaches the data's maxLevel. The
	/// new instance is parented under the display root and moved to the UI layer. The level label's
	/// parent is hidden below level 1.
	/// </summary>
	public void UpdateGachaponDisplay()
	{
        string[] currentPub = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();
        // Only the first equipped entry is shown.
        string currentlyEquippedGachapon = currentPub[0];
        Transform childGachapon = null;
        

        if(PlayerProfile.GetInstance().GetGachaponLevel(currentlyEquippedGachapon) >= DCGachaponDataManager.GetInstance().GetGachaponData(currentlyEquippedGachapon).maxLevel)
        {
            childGachapon = this.mapHudGachaponDisplayParent.FindChild(currentlyEquippedGachapon + "_MAX");
        }
        else
        {
            childGachapon = this.mapHudGachaponDisplayParent.FindChild(currentlyEquippedGachapon);
        }

        for (int i = 0; i < this.mapHudGachaponDisplayParent.childCount; ++i)
        {
            // Object.Destroy takes effect at the end of the frame, so childCount and the indices
            // stay stable while this loop runs.
            Object.Destroy(this.mapHudGachaponDisplayParent.GetChild(i).gameObject);
        }

        string gachaponLoadFilePath = "Prefabs/Gachapon/" + currentlyEquippedGachapon;
        
        if (PlayerProfile.GetInstance().GetGachaponLevel(currentlyEquippedGachapon) >= DCGachaponDataManager.GetInstance().GetGachaponData(currentlyEquippedGachapon).maxLevel)
        {
            gachaponLoadFilePath += "_MAX";
        }
        
        GameObject gachaponDisplayPrefab = Resources.Load(gachaponLoadFilePath) as GameObject;
        GameObject displayObj =
            Instantiate(gachaponDisplayPrefab) as GameObject;
        displayObj.name = currentlyEquippedGachapon;
        displayObj.transform.parent = this.mapHudGachaponDisplayParent;

        SetLayerRecursively(displayObj, LayerMask.NameToLayer("UI"));

        // Scale and position are reset after parenting so the instance sits at the parent's origin
        // at unit scale.
        displayObj.transform.localScale = Vector3.one;
        displayObj.transform.localPosition = Vector3.zero;

        int gachaponLevel = PlayerProfile.GetInstance().GetGachaponLevel(currentlyEquippedGachapon);
        
        if(gachaponLevel < 1)
        {
            this.gachaponLevelLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            this.gachaponLevelLabel.transform.parent.gameObject.SetActive(true);
            this.gachaponLevelLabel.text = "LEVEL " + gachaponLevel;
        }
    }

    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        // Passing true includes inactive children; the root's own Transform is returned as well,
        // so its layer changes too.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    /// <summary>
	/// some stuff... 
	/// - update gold values
	/// - update hearts
	/// - update messages
	/// 
	/// and show!
	///   - animate MapHud in
	/// </summary>
	public override void Show()
	{
		base.Show();
		
		if(!this.didInitialize)
		{
			this.mailUpdateTimer.Start();
			this.UpdateGoldCount();
			this.mapHearts.Initialize();
			this.heartTimer.ActivateTimerUpdate(this.UpdateHearts);
			didInitialize = true;
		}
		this.UpdateMailCount();
        this.UpdateGachaponDisplay();

        if (willAnimateOnShow)
        {
			// The tutorial check waits until the SHOW tween has finished.
			this.tweenBundle.GetSequence("SHOW").BeginSequence(delegate {
				if(MapTutorial.Instance != null)
					MapTutorial.Instance.CheckTutorial();
			});
			willAnimateOnShow = false;
		}
	}
	
	#region Button Callbacks
	public void OnSettingsClick()
	{
		// All of these buttons are ignored while the map tutorial is active.
		if(MapTutorial.Instance.IsInTutorial)
			return;
		
		AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate {
			DCUIManager.Instance.Show("OptionScreen");
			willAnimateOnShow = true;
			mailUpdateTimer.Stop();
		});
	}

	public void OnMailClick()
	{
		if(MapTutorial.Instance.IsInTutorial)
			return;
		
		AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate {
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
			DCUIManager.Instance.Show("MapMessages");
			willAnimateOnShow = true;
			mailUpdateTimer.Stop();
		});		
	}
	
	public void OnGoldClick()
	{
		if(MapTutorial.Instance.IsInTutorial)
			return;
		
		AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
		AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.GoldScreen, Analytics.ScreenType.MapScreen);
		
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate {
			GetGold getGold = DCUIManager.Instance.GetUIComponent("GetGold") as GetGold;
			getGold.returningUi = "MapHUD";
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
			DCUIManager.Instance.Show("GetGold");
			willAnimateOnShow = true;
			mailUpdateTimer.Stop();
		});	
	}
	
	public void OnShopClick()
	{
		// The shop is blocked while no level is unlocked (a negative id). During the tutorial it
		// opens only when MapTriggerProgress is 0, and the tutorial is advanced first.
		if(PlayerProfile.GetInstance().GetLastUnlockedLevel() < 0)
			return;
		
		if(MapTutorial.Instance.IsInTutorial && EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress != 0)
			return;
		
		if(MapTutorial.Instance.IsInTutorial && EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress == 0)
		{
			MapTutorial.Instance.ProgressTutorial();
		}
		
		AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate {
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
			DCUIManager.Instance.Show("InventoryScreen");
			willAnimateOnShow = true;
			mailUpdateTimer.Stop();
		});
	}
	
	public void OnGetHeartsClick()
	{
		if(MapTutorial.Instance.IsInTutorial)
			return;
		
		// Nothing happens when hearts are already full.
		if( UserItemHandler.GetInstance().Controller.IsHeartFull() )
			return;

		AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate {
			DCUIManager.Instance.Show("GetMoreHearts");
			willAnimateOnShow = true;
			mailUpdateTimer.Stop();
		});
	}
	
	public void OnCheatsClick()
	{
		if(MapTutorial.Instance.IsInTutorial)
			return;
		
        DCUIManager.Instance.Show("CheatsScreen");
	}
	
	#endregion Button Callbacks
	
	/// <summary>
	/// -1 means fetch the count. Any other value is written directly and leaves the stopwatch
	/// alone. When logged in, the request finishes later, but the stopwatch restarts immediately,
	/// so the next poll is timed from the request and not from the reply. When logged out, the
	/// label shows 0.
	/// </summary>
	public void UpdateMailCount(int totalMessages = -1)
	{
		if(this.mailCount == null)		// message screen is not supported
			return;

		if(totalMessages != -1)
		{
			this.mailCount.text = "" + totalMessages;
			return;
		}
		
		if(PPLSDK.IsLoggedIn)
		{
			PPLSDK.RequestCenter.GetMessage( delegate(List<Request> obj) {
				this.mailCount.text = "" + obj.Count;
			});
		}
		else
		{
			this.mailCount.text = "0";			
		}
		
		this.mailUpdateTimer.Reset();
		this.mailUpdateTimer.Start();
	}

	public void UpdateGoldCount()
	{
		this.goldCount.text = "" + PlayerProfile.GetInstance().GetGold();
	}
	
	public void UpdateHearts()
	{
		this.mapHearts.RefreshHearts();
	}
	
	/// <summary>
	/// Lets other UI hide the HUD and run an action after HIDE finishes. Unlike the buttons, this
	/// path leaves the mail stopwatch running.
	/// </summary>
	public void HideFromOtherUI(System.Action actionFunc)
	{
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate {
			if(actionFunc != null)
				actionFunc();
			
			willAnimateOnShow = true;
		});
	}
	
	private void CheckForMailUpdate()
	{
		// Check for mail update every...
		if(!PPLSDK.IsLoggedIn) 
		{
			return;
		}
		
		// Elapsed.Minutes is only the minutes component. Because UpdateMailCount resets the
		// stopwatch each time, it reaches 1 about once a minute.
		if(this.mailUpdateTimer.Elapsed.Minutes >= 1)
		{
			UpdateMailCount(-1);
		}
	}

	#endregion

}
