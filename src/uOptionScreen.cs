/*
 * Options and pause screen that slides a panel in and out with HOTween. It offers music and sound
 * toggles, a social login or logout button, restart, return to map and close. Most handlers first
 * pass a tutorial gate, then ignore the click while a tween runs or the confirmation overlay is
 * up. Restart with no hearts opens the get-more-hearts screen and sets isRetryingLevel, which
 * keeps the pause flag set when this screen hides. OnHideCompleted clears that flag, informs the
 * tutorial and, outside a level, shows the map HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class uOptionScreen : uGUIScreen 
{
	/// <summary>
	/// Set only by FlagInGame and never cleared here. Show reads it to pick the in-game button set,
	/// so it must be set before showing.
	/// </summary>
	private bool isInGame = false;

	[SerializeField] RectTransform optionPanel;
	
	/// <summary>
	/// Set when a restart is confirmed with no hearts, cleared on close; OnHideCompleted reads it
	/// to decide whether the pause flag is cleared.
	/// </summary>
	private bool isRetryingLevel = false;

	[SerializeField] InGameConfirmation confirmOverlay;

	[SerializeField] GameObject bgmOn;
	[SerializeField] GameObject bgmOff;
	[SerializeField] GameObject sfxOn;
	[SerializeField] GameObject sfxOff;

	[SerializeField] GameObject panelConnecting;
	[SerializeField] GameObject fbButton;
	[SerializeField] GameObject mapButton;
	
	[SerializeField] Image fbLogoutIcon;

	[SerializeField] Text bundleVersion;

	public void FlagInGame()
	{
		isInGame = true;
	}

	public bool IsRetryingLevel	{get {return isRetryingLevel;}}
	
	void Start () 
	{
		Initialize();
	}
	
	public override void Show()
	{
        // Show is ignored while a tween is running.
        if (isAnimating)
        {
            return;
        }

		// initialize anchors & offset of canvas for animation
       	isAnimating = true;
		JustShow ();
		// OnHideCompleted compares screenToOpen against the login screen name to decide whether to
		// show the map HUD.
		screenToOpen = "InGameHUD";
		// The screen's own rect is stretched over its parent; only optionPanel is tweened.
		rectTransform.anchorMin    = Vector2.zero;
		rectTransform.anchorMax    = Vector2.one;
		rectTransform.offsetMin    = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot        = new Vector2(0.5f,0.5f);


		// Tweens the panel's offsets to zero over 0.5 seconds with an overshooting ease, starting
		// from wherever the last hide left them.
		TweenParms showTweenParam = new TweenParms();
		showTweenParam.Prop("offsetMax",  Vector2.zero);
		showTweenParam.Prop("offsetMin",  Vector2.zero);
		showTweenParam.Ease(EaseType.EaseOutBack);
		showTweenParam.OnComplete(OnShowCompleted);
		HOTween.To(optionPanel, 0.5f, showTweenParam);

		UpdateFBButton ();
		UpdateMapButton ();
	}

	protected override void OnShowCompleted ()
	{
		base.OnShowCompleted();
		if(DCMapCanvas.GetInstance()!=null)
			DCMapCanvas.GetInstance().StatusLayer.ShowStatusLayer();
	}

	public override void Hide()
	{
		// The status layer is hidden as the hide starts and shown again only when a show
		// completes.
		if(DCMapCanvas.GetInstance()!=null)
			DCMapCanvas.GetInstance().StatusLayer.HideStatusLayer();
		TweenParms hideTweenParam = new TweenParms();
		// hideOffsetMin and hideOffsetMax come from the base screen and are the off-screen
		// targets.
		hideTweenParam.Prop("offsetMin",  hideOffsetMin);
		hideTweenParam.Prop("offsetMax",  hideOffsetMax);
		hideTweenParam.Ease(EaseType.EaseInBack);
		hideTweenParam.OnComplete(OnHideCompleted);
		HOTween.To(optionPanel, 0.5f, hideTweenParam);
	}
	
	// refresh the ui
	private void Initialize()
	{
		// OnFBIconClicked ignores clicks while this panel is active, so it starts hidden.
		panelConnecting.SetActive(false);
		
		// music & sfx
		bool bgmState   = PlayerProfile.GetInstance().MusicEnabled;
		bool sfxState   = PlayerProfile.GetInstance().SFXEnabled;
		
		// Each on/off pair mirrors the stored setting, with exactly one of the pair visible.
		bgmOn.SetActive(bgmState);
		bgmOff.SetActive(!bgmState);
		
		sfxOn.SetActive(sfxState);
		sfxOff.SetActive(!sfxState);
		
		// fb state
		UpdateFBButton();

		// bundle version
		this.bundleVersion.text = "ver " + BundleVerNum.GetVer();
	}
	
	// button event callbacks
	public void OnToggleBGM()
	{
		// tutorial check
        if (TutorialSystem.Instance == null || TutorialSystem.Instance.IsInTutorial == false ||
            (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uOptionScreen", "OnToggleBGM")) == true)
        {
            // Reached only when no tutorial is running or the tutorial accepts this button through
            // OnButtonClick.
            if (isAnimating)
            {
                return;
            }

            if (confirmOverlay.IsDisplayed)
            {
                return;
            }

            // set the setting and save
            bool currState =  !PlayerProfile.GetInstance().MusicEnabled;
            PlayerProfile.GetInstance().MusicEnabled = currState;
            PlayerProfile.GetInstance().Save();

            // toggle the selection
            bgmOn.SetActive(currState);
            bgmOff.SetActive(!currState);

            // play bgm
            if (currState)
            {
                // play adventure map bgm
                DCSoundManager.GetInstance().PlayAdventureMapBgm();
            }
            else
            {
                // Turning music off stops the ocean BGM; turning it on plays the adventure map BGM
                // wherever the screen is open.
                DCSoundManager.GetInstance().StopOceanCubesBGM();
            }
        }
	}

	public void OnToggleSFX()
	{
		// tutorial check
		if(TutorialSystem.Instance==null || TutorialSystem.Instance.IsInTutorial==false ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uOptionScreen","OnToggleSFX"))==true)
		{
			if (isAnimating)
			{
				return;
			}
			
			if (confirmOverlay.IsDisplayed)
			{
				return;
			}

			// set the setting and save
			bool currState =  !PlayerProfile.GetInstance().SFXEnabled;
			PlayerProfile.GetInstance().SFXEnabled = currState;
			PlayerProfile.GetInstance().Save();
			
			// toggle the selection
			sfxOn.SetActive(currState);
			sfxOff.SetActive(!currState);
		}
	}

	public void OnRestartButton()
	{
		// tutorial check
		if(TutorialSystem.Instance==null || TutorialSystem.Instance.IsInTutorial==false ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uOptionScreen","OnRestartButton"))==true)
		{
			if (confirmOverlay.IsDisplayed)
			{
				return;
			}
			
			// OnRestartConfirmed is passed as the callback for the confirmation.
			confirmOverlay.AskForConfirmation("Are you sure you want to restart the level? You will lose a heart.", "Restart", OnRestartConfirmed);
		}
	}

	private void OnRestartConfirmed()
	{
		// check if the player has hearts, if not, show the get more hearts screen
		if(UserItemHandler.GetInstance().Controller.Hearts <= 0)
		{
			// With zero or fewer hearts the level is not retried; the get-more-hearts screen is
			// told it is in game and to return to this screen.
			isRetryingLevel = true;
			uGetHeartScreen getMoreHeartsScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetMoreHearts") as uGetHeartScreen;
			if (getMoreHeartsScreen != null)
			{
				getMoreHeartsScreen.IsInGame = true;
				getMoreHeartsScreen.SetScreenToOpen("OptionScreen");
			}
			uGUIScreenManager.GetInstance().AnimationSafeShow("GetMoreHearts");
		}
		else
		{
			// With hearts left, the level is retried directly.
			DiggyCubesGameScene.Instance.RetryLevel();
		}
	}

	// Update all FB Buttons
	private void UpdateFBButton()
	{
		// The logout icon shows only when logged in and not in a level.
		fbLogoutIcon.gameObject.SetActive(PPLSDK.IsLoggedIn && !isInGame);
	}

	private void UpdateMapButton()
	{
		// Exactly one of these two buttons is visible: the social button outside a level, the map
		// button inside.
		fbButton.SetActive(!isInGame);
		mapButton.SetActive(isInGame);
	}

	#region FB Button
	public void OnFBIconClicked()
	{
		// tutorial check
		if(TutorialSystem.Instance==null || TutorialSystem.Instance.IsInTutorial==false ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uOptionScreen","OnFBIconClicked"))==true)
		{
			if (isAnimating)
			{
				return;
			}
			
			if (confirmOverlay.IsDisplayed)
			{
				return;
			}
			
			if (panelConnecting.activeInHierarchy)
			{
				return;
			}
			
			// Logged in means this click logs out; otherwise the login screen opens and is told to
			// come back here.
			if (PPLSDK.IsLoggedIn)
			{
				PerformLogout();
				
			}
			else // facebook icon, lets login
			{
				// Setting screenToOpen to the login screen stops OnHideCompleted from showing the
				// map HUD.
				screenToOpen = "FBLoginLogoutScreen";
				uMapCentralFB fbScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("FBLoginLogoutScreen") as uMapCentralFB;
				if (fbScreen != null)
				{
					fbScreen.SetScreenToOpen("OptionScreen");
				}
				uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			}
		}
	}

	private void PerformLogout()
	{
		// Logs out, tracks it, refreshes the map, resets the cached and selected level to the last
		// unlocked one and the chapter to the latest. The loading screen then hides the status
		// layer and loads the chapter, hiding itself when loading ends.
		PPLSDK.Logout();

		// Analytics Track FB Logout
		AnalyticsManager.GetInstance().GetAnalytics().DCFBLogout();

		// update the ui
		AdventureMapController.GetInstance().RefreshOnAccountChange();
		UpdateFBButton();

		string ingameScreen = "IngameLoader";
		AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		PlayerProfile.GetInstance().SelectedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		
		// resetting to their latest chapter when they login or logout
		PlayerProfile.GetInstance().SetPlayerToTheirLatestChapter();

		BCTransitionHandler.Instance.ShowLoadingScreen(delegate() {
			if(DCMapCanvas.GetInstance()!=null && DCMapCanvas.GetInstance().StatusLayer!=null)
			{
				DCMapCanvas.GetInstance().StatusLayer.HideStatusLayer();
				DCMapCanvas.GetInstance().StatusLayer.DisableButtons();
			}

			AdventureMapController.GetInstance().LoadChapterWhereThePlayerCurrentlyIsBenzopyreneDiolepoxyde(delegate() {
				BCTransitionHandler.Instance.HideActiveScreen();
			});
		});

		// MapHUD is shown right away, without waiting for the loading callback.
		uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
	}
	#endregion

	public void OnMapClicked()
	{
		// tutorial check
		if(TutorialSystem.Instance==null || TutorialSystem.Instance.IsInTutorial==false ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uOptionScreen","OnMapClicked"))==true)
		{
			if (isAnimating)
			{
				return;
			}
			
			if (confirmOverlay.IsDisplayed)
			{
				return;
			}
			
			confirmOverlay.AskForConfirmation("Are you sure you want to go to the map? You will lose a heart.", "Quit Level", OnMapConfirmed);
		}
	}

	private void OnMapConfirmed()
	{
		// Clears the pause flag, unloads unused assets and forces a collection before the scene
		// change.
		DCPauseState.IS_DISPLAYED = false;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
		SceneTransitionManager.ChangeScene("AdventureMap_BC2", false);
	}

	
	public void OnCloseClicked()
	{
		// tutorial check
		if(TutorialSystem.Instance==null || TutorialSystem.Instance.IsInTutorial==false ||
		   (TutorialSystem.Instance.IsInTutorial && (TutorialSystem.Instance.OnButtonClick("uOptionScreen","OnCloseClicked") || TutorialSystem.Instance.IsWindowClosed)==true))
		{
			// The close gate also passes when the tutorial reports IsWindowClosed.
			if (isAnimating)
			{
				return;
			}
			
			if (confirmOverlay.IsDisplayed)
			{
				return;
			}
			
			// Inside a level the close is dropped, not queued, while the in-game HUD is still
			// animating.
			if (isInGame)
			{
				// check the in game canvas if its animating
				uInGameHUD inGameHUD = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("InGameHUD") as uInGameHUD;
				if (inGameHUD != null && inGameHUD.IsAnimating)
				{
					return;
				}
			}
			// Clearing the flag lets OnHideCompleted clear the pause flag.
			isRetryingLevel = false;
			Hide();
		}
	}

	protected override void OnHideCompleted ()
	{
		base.OnHideCompleted();
		// tutorial check
		if(TutorialSystem.Instance!=null && TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.IsWindowClosed==true)
		{
			// The tutorial is told about the close only after the hide tween has finished.
			TutorialSystem.Instance.OnWindowClosed();
		}
		
		if (isRetryingLevel == false)
		{
			DCPauseState.IS_DISPLAYED = false;
		}
		
		// Outside a level the map HUD returns, unless the login screen is the next screen.
		if(!isInGame && screenToOpen != "FBLoginLogoutScreen")
			uGUIScreenManager.GetInstance().Show("MapHUD");
	}

	protected override void OnBackButtonPressed ()
	{
		// tutorial check
		if(TutorialSystem.Instance==null || TutorialSystem.Instance.IsInTutorial==false ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uOptionScreen","OnCloseClicked"))==true)
		{
			// Back reuses the close path, so the same animation, overlay and in-game HUD checks
			// apply.
			OnCloseClicked();
		}
	}
}
