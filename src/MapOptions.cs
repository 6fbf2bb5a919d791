/*
 * Runs the options screen. On show it copies the sound and music flags from the player profile
 * into paired on/off objects, shows the logout icon only while logged in, hides the connecting
 * panel and writes the bundle version. The toggle handlers flip a profile flag and save it before
 * they update the view. The navigation handlers play the HIDE tween and show another screen once
 * it finishes, and logging out refreshes the map controller and then changes to a loader scene.
 */
using UnityEngine;
using System;

/// <summary>
/// Screen that displays the Options or Settings for the map player
/// </summary>
public class MapOptions : DCUIComponent {

	[SerializeField] private UILabel bundleVersion;

	[SerializeField] private GameObject bgmOnState;
	[SerializeField] private GameObject bgmOffState;
	[SerializeField] private GameObject sfxOnState;
	[SerializeField] private GameObject sfxOffState;
	
	[SerializeField] protected UISprite fbLogoutIcon;
	[SerializeField] private UIPanel panelConnecting;
	[SerializeField] private Animation animConnect;
	
	/// <summary>
	/// Sequences are looked up by name: SHOW, SHOW_WITHOUT_DIM and HIDE.
	/// </summary>
	[SerializeField] protected TweenCreatorBundle tweenBundle;
	
	protected override void Awake()
	{
		base.Awake();
		
		// panelConnecting is optional; when it is present, alpha 0 with the animation stopped is
		// the idle state that OnFBIconClicked checks.
		if(panelConnecting != null)
		{
			panelConnecting.alpha = 0;
			animConnect.Stop ();
		}
	}
	
	private void OnDestroy()
	{
		Dispose();
	}
	
	/// <summary>
	/// Called from OnDestroy; an override that still needs tweenBundle must use it before calling
	/// this base, since it is set to null here.
	/// </summary>
	protected virtual void Dispose()
	{
		bundleVersion = null;
		
		bgmOnState = null;
		bgmOffState = null;
		sfxOffState = null;
		sfxOnState = null;
		
		tweenBundle.StopAllSequences();
		tweenBundle = null;
	}
	
	/// <summary>
	/// Display the options screen
	/// </summary>
	public override void Show()
	{
		base.Show();
		Initialize();
		// Initialize runs before the tween, so the panel animates in already showing the current
		// settings.
		tweenBundle.GetSequence("SHOW").BeginSequence();
	}

    /// <summary>
    /// Skips base.Show. It fetches the panel if it is missing, activates the object, enables the
    /// panel and plays SHOW_WITHOUT_DIM instead of SHOW.
    /// </summary>
    public virtual void ShowWithoutDim()
    {
        if(ViewPanel == null)
        { GetPanelComponent(); }
        
        if(!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        ViewPanel.enabled = true;
		Initialize();
		tweenBundle.GetSequence("SHOW_WITHOUT_DIM").BeginSequence();
    }
	
	/// <summary>
	/// Initialize
	/// </summary>
	protected virtual void Initialize()
	{
		if ( PlayerProfile.GetInstance().SFXEnabled )
		{
			SetSFXOn();
		}
		else
		{
			SetSFXOff();
		}
		
		if ( PlayerProfile.GetInstance().MusicEnabled )
		{
			SetBGMOn();
		}
		else
		{
			SetBGMOff();
		}

		UpdateFBButton();
		if(panelConnecting != null)
		{
			animConnect.Stop ();
			panelConnecting.alpha = 0;
		}
		
		bundleVersion.text = "ver " + BundleVerNum.GetVer();
	}

	/// <summary>
	/// Sets the BGM on.
	/// </summary>
	private void SetBGMOn()
	{
		bgmOnState.SetActive( true );	
		bgmOffState.SetActive( false );
	}

	/// <summary>
	/// Sets the BGM off.
	/// </summary>
	private void SetBGMOff()
	{
		bgmOnState.SetActive( false );	
		bgmOffState.SetActive( true );
	}

	/// <summary>
	/// Sets the SFX on
	/// </summary>
	private void SetSFXOn()
	{
		sfxOnState.SetActive( true );	
		sfxOffState.SetActive( false );
	}

	/// <summary>
	/// Sets the SFX off
	/// </summary>
	private void SetSFXOff()
	{
		sfxOnState.SetActive( false );	
		sfxOffState.SetActive( true );
	}

	private void UpdateFBButton()
	{
		if(PPLSDK.IsLoggedIn)
		{
			fbLogoutIcon.gameObject.SetActive(true);
		}
		else
		{
			fbLogoutIcon.gameObject.SetActive(false);
		}
	}
	
	// Handlers ------------------------------------------------------------------
	
	/// <summary>
	/// Toggles SFX on and off
	/// </summary>
	public virtual void OnToggleSFX()
	{
		// The new state comes from the stored flag, not from the visible objects, and it is saved
		// before the display changes.
		bool sfxStatus = !PlayerProfile.GetInstance().SFXEnabled;

		PlayerProfile.GetInstance().SFXEnabled = sfxStatus;
		PlayerProfile.GetInstance().Save();

		if(sfxStatus)
		{
			SetSFXOn();
		}
		else
		{
			SetSFXOff();
		}
	}

	/// <summary>
	/// Toggles the BGM on and off
	/// </summary>
	public virtual void OnToggleBGM()
	{
		bool bgmStatus = !PlayerProfile.GetInstance().MusicEnabled;

		PlayerProfile.GetInstance().MusicEnabled = bgmStatus;
		PlayerProfile.GetInstance().Save();

		// Turning music on starts the adventure map track and returns early, so the stop call
		// below runs only when turning music off.
		if(bgmStatus)
		{
			SetBGMOn();
			DCSoundManager.GetInstance().PlayAdventureMapBgm();
			return;
		}

		SetBGMOff();
		DCSoundManager.GetInstance().StopOceanCubesBGM();
	}

	/// <summary>
	/// Show the tutorial
	/// </summary>
	public virtual void OnTutorialClick()
	{
		tweenBundle.GetSequence("HIDE").BeginSequence(()=>
		{
			DCUIManager.Instance.Show("HowToScreen");
		});
	}

	/// <summary>
	/// Closes the screen and go back to the map
	/// </summary>
	public virtual void OnCloseClick()
	{
		tweenBundle.GetSequence("HIDE").BeginSequence(()=>
		{
			DCUIManager.Instance.Show("MapHUD");
		});
	}
	
	public virtual void OnGoToMapClicked()
	{
		OnCloseClick();
	}
	
	/// <summary>
	/// Wait for the FB button to be pressed or unpressed.
	/// </summary>
	public virtual void OnFBIconClicked()
	{
		// A fully visible connecting panel blocks the click; logged-in users log out, the others
		// go to the connect screen.
		if(panelConnecting.alpha == 1){ return; }
		
		if(PPLSDK.IsLoggedIn)
		{
			PerformLogout();
		}
		else
		{
			ShowCentralFBConnect();
		}
	}
	
	private void ShowCentralFBConnect()
	{
		// The target screen's ReturningUIName is set before the hide tween; if the lookup fails,
		// the screen is still shown.
		MapCentralFB mapCentralFB = DCUIManager.Instance.GetUIComponent("MapCentralFB") as MapCentralFB;
		if(mapCentralFB)
		{
			mapCentralFB.ReturningUIName = "MapHUD";
		}

		tweenBundle.GetSequence("HIDE").BeginSequence(()=>{
			DCUIManager.Instance.Show("MapCentralFB");
		});
	}
	
	/// <summary>
	/// Order: SDK logout, analytics, map refresh, then the icon is updated. The last unlocked level
	/// is then stored as both cached and selected level before the scene change.
	/// </summary>
	private void PerformLogout()
	{
		PPLSDK.Logout();
		AnalyticsManager.GetInstance().GetAnalytics().DCFBLogout();
		AdventureMapController.GetInstance().RefreshOnAccountChange();
		
		// Update button
		UpdateFBButton();
		
		string iLoadScene = "IngameLoader";
		AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		PlayerProfile.GetInstance().SelectedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		SceneTransitionManager.ChangeScene(iLoadScene, false);
	}
	
	private void ChangeToAdventureMap()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
		SceneTransitionManager.ChangeScene("AdventureMap_BC2", false);
	}
}
