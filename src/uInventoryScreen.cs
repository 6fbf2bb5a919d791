/*
 * Runs the pub inventory screen. Awake builds each pub button's state from the player profile:
 * locked, unlocked, upgrading or ready to evolve. It then selects the button for the first
 * equipped pub, or the first button as a fallback. Every assignment to SelectedPubButton reruns
 * UpdateUpgradeButtons, which shows one action state for the selected pub. SpeedUp, Upgrade and
 * Evolve act on that selected pub, spending gold or pearls through the profile, and each passes a
 * shared tutorial gate first. Awake must call Initialize before its selection loop, because that
 * loop reads equippedPubs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using LitJson;

public class uInventoryScreen : MonoBehaviour
{
	
	#region EDITOR VARIABLES

	[SerializeField]private RectTransform panelRectTransform;
	[SerializeField] private GameObject buttonsParent;
	[SerializeField] private List<Button> uiButtonList =  new List<Button>();
	[SerializeField]
	protected Vector3 screenPosition = new Vector3();
	/// <summary>
	/// Editor-assigned pub buttons. Awake's fallback reads index 0, so at least one must be
	/// assigned.
	/// </summary>
	[SerializeField]
	private List<uGachaInventoryItem> pubButtonList = new List<uGachaInventoryItem>();
	
	/// <summary>
	/// Info panel whose DisplayedPub follows the current selection.
	/// </summary>
	[SerializeField]
	DCBubblepediaPUBInformation pubinfo;
	
	/// <summary>
	/// These five objects are action states. UpdateUpgradeButtons turns on at most one of them for
	/// the selected pub.
	/// </summary>
	[SerializeField] private GameObject goSpeedUpButt;
	[SerializeField] private GameObject goUpgradeButt;
	[SerializeField] private GameObject goCompleteEvolutionButt;
	[SerializeField] private GameObject goMaxLevel;
	[SerializeField] private GameObject goNotYetUnlocked;
	
	[SerializeField]UnityEngine.UI.Text speedUpPriceLabel;
	[SerializeField] UnityEngine.UI.Text upgradePriceLabel;
	
	/// <summary>
	/// Shown instead of the upgrade button when the player's max mana is below the pub's charge-up
	/// requirement.
	/// </summary>
	[SerializeField] GameObject warningPanel;
	[SerializeField] UnityEngine.UI.Text warningLabel;
	
	#endregion EDITOR VARIABLES

	#region PRIVATE VARIABLES

	private string[] allPubIds;
	private float HIDE_VALUE = 802f;
	private float showOrHideSpeed = .5f;
	private static System.Action cachedCallback;
	/// <summary>
	/// Copy of the inventory pub ids, filled by Initialize and used there to tell locked from owned
	/// pubs.
	/// </summary>
	private List<string> gachaponInInv;
	/// <summary>
	/// Equipped pub ids, filled by Initialize. Only slot 0 affects the initial selection.
	/// </summary>
	private string[] equippedPubs;
	/// <summary>
	/// Backing field; assign through SelectedPubButton so the panel refreshes.
	/// </summary>
	private uGachaInventoryItem selectedPubButt;
	

	#endregion PRIVATE VARIABLES
	/// <summary>
	/// Scene name loaded by Evolve after the upgrade is completed.
	/// </summary>
	private const string EVOLUTION_SCREEN = "EvolutionScreen";
	
	protected void Awake()
	{
		if( uiButtonList != null )
		{
			foreach( Button curButton in uiButtonList )
			{
				Debug.Log( "Adding Button Tap Listener To : " + curButton.name );
				// Every listed button plays the tap sound in addition to its own handler.
				curButton.onClick.AddListener(ButtonTapSFX);
			}
		}
		
		// Start, SpeedUp and OnWarningTapped fetch this screen as an already-loaded instance, so
		// it is created here first.
		uGUIScreenManager.GetInstance().PreInstantiateScreen("GetGold");
		
		allPubIds = DCGachaponDataManager.GetInstance().GetGachaponIds();
		// Must run before the loop below, because it fills equippedPubs.
		Initialize();
		for (int i = 0; i < pubButtonList.Count; i++)
		{
			string gachaponId = pubButtonList[i].GachaponId;
			
			// Only slot 0 decides the selection. With equipped ["a","b"], the button for "a" is
			// selected and all others, including "b", are deselected.
			if(equippedPubs.Length >= 1 && gachaponId == equippedPubs[0]) 
			{
				SelectedPubButton = pubButtonList[i];
				pubinfo.DisplayedPub = gachaponId;
				pubButtonList[i].SetAsSelected(true);
			}
			else
			{
				pubButtonList[i].SetAsSelected(false);
			}
		}
		
		// Fallback when nothing is equipped or slot 0 is empty: the first button is selected,
		// whatever its lock state. If slot 0 names a pub with no button here, neither branch
		// selects anything.
		if(equippedPubs.Length <= 0 || string.IsNullOrEmpty(equippedPubs[0]))
		{
			SelectedPubButton = pubButtonList[0];
			pubinfo.DisplayedPub = pubButtonList[0].GachaponId;
			pubButtonList[0].SetAsSelected(true);
		}
		
		// Logs the view with the previously recorded screen type as its source.
		AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.Bubblepedia, AnalyticsManager.GetInstance().GetAnalytics().lastScreenType);
	}
	
	// Use this for initialization
	void Start () {
		
		uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
		// Points the shared gold screen at its gold panel and links it back to this screen.
		getGoldScreen.SetPanelToGold();
		getGoldScreen.SetIsInBubblepedia(this);
		UpdateUpgradeButtons();
		
		// hide briefing screen
		BCTransitionHandler.Instance.HideActiveScreen();
		
		// Tutorial for scene.
		if(TutorialSpecialConditions.IsBubblePediaScene() && !PlayerProfile.GetInstance().IsTutorialComplete("IntroduceBubblePediaScene"))
		{
			// Runs only in the bubblepedia scene before that intro is completed. A tutorial is
			// started only if the check produced one.
			TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, "IntroduceBubblePediaScene");
			if(TutorialSystem.Instance.HasActiveTutorial)
			{
				TutorialSystem.Instance.StartTutorial(null);
			}
		}
	}
	
	/// <summary>
	/// Derives each button's visual state from inventory, upgrade timer and availability. It hides
	/// all action buttons so that only UpdateUpgradeButtons decides which one appears.
	/// </summary>
	private void Initialize()
	{
		
		gachaponInInv = new List<string> ( PlayerProfile.GetInstance ().GetListOfPubInInventory ());
		
		goSpeedUpButt.SetActive(false);
		goUpgradeButt.SetActive(false);
		goCompleteEvolutionButt.SetActive(false);
		
		equippedPubs = PlayerProfile.GetInstance ().GetCurrentlyEquippedPubs ();
		
		for (int i = 0; i < pubButtonList.Count; i++)
		{
			string gachaponId = pubButtonList[i].GachaponId;
			// Resets the button before one of the state setters below is applied.
			pubButtonList[i].Initialize();
			if(gachaponInInv.Contains(gachaponId))
			{			
				float remainingTime = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(gachaponId);
				bool isPubAvailable = PlayerProfile.GetInstance().IsPubAvailable(gachaponId);
				
				
				// Ready to evolve means the pub is unavailable and its timer has run out;
				// upgrading means the timer is still running. With remaining 0 and unavailable,
				// the button is ready. With remaining 30, it is upgrading. With remaining 0 and
				// available, it falls through to unlocked.
				pubButtonList[i].isReadyToEvolve = !isPubAvailable && (remainingTime <= 0);
				pubButtonList[i].isUpgrading = (!pubButtonList[i].isReadyToEvolve && remainingTime > 0);
				
				if(pubButtonList[i].isReadyToEvolve && !pubButtonList[i].isUpgrading)
				{
					pubButtonList[i].SetAsReadyToEvolve();
				}
				else if(pubButtonList[i].isUpgrading && !pubButtonList[i].isReadyToEvolve)
				{
					// Copied onto the button because Update and SpeedUp price the speed-up from
					// the button's value, not from the profile.
					pubButtonList[i].SecondsRemainingInUpgrade = remainingTime;
					pubButtonList[i].SetAsUpgrading();
				}
				else
				{
					pubButtonList[i].SetAsUnlocked();
				}
			}
			else
			{
				// Pubs not in the inventory are shown locked.
				pubButtonList[i].SetAsLocked();
			}
			
		}
		
	}

	/// <summary>
	/// The setter refreshes the action buttons, so any selection change updates the panel.
	/// </summary>
	private uGachaInventoryItem SelectedPubButton 
	{
		get
		{
			return selectedPubButt;
		}
		set
		{
			selectedPubButt = value;
			UpdateUpgradeButtons();
		}
	}
	
	
	/// <summary>
	/// Checks the conditions in order: max level, timer running, ready to evolve, level below 0,
	/// not enough max mana, otherwise upgrade with its pearl price. It returns early when nothing
	/// is selected. Otherwise it ends by refreshing the PEARLS display.
	/// </summary>
	public void UpdateUpgradeButtons()
	{
		if(SelectedPubButton == null)
		{
			return;
		}
		
		
		int curLevel = PlayerProfile.GetInstance().GetGachaponLevel( SelectedPubButton.GachaponId );
		
		goMaxLevel.SetActive(false);
		goNotYetUnlocked.SetActive(false);
		
		DCGachaponData gachaData = DCGachaponDataManager.GetInstance().GetGachaponData(SelectedPubButton.GachaponId);
		if(curLevel >= gachaData.maxLevel)
		{
			goSpeedUpButt.SetActive(false);
			goUpgradeButt.SetActive(false);
			goCompleteEvolutionButt.SetActive(false);
			upgradePriceLabel.text = "MAX LEVEL!";
			goMaxLevel.SetActive(true);
			warningPanel.SetActive(false);
		}
		else
		{
			float remainingSeconds = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(SelectedPubButton.GachaponId);
			// The timer is read fresh from the profile here, while the ready flag below comes from
			// the button.
			bool isCurrentlyUpgrading = remainingSeconds > 0;
			if(isCurrentlyUpgrading)
			{
				goSpeedUpButt.SetActive(true);
				goUpgradeButt.SetActive(false);
				goCompleteEvolutionButt.SetActive(false);
				warningPanel.SetActive(false);
				speedUpPriceLabel.text = DCBuildSpeedUpScreen.GetGoldCostFromRemaingingTime(remainingSeconds).ToString();
			}
			else
			{
				bool isReadyToEvolve = SelectedPubButton.isReadyToEvolve;
				if(isReadyToEvolve)
				{
					goCompleteEvolutionButt.SetActive(true);
					goSpeedUpButt.SetActive(false);
					goUpgradeButt.SetActive(false);
					warningPanel.SetActive(false);
				}
				else
				{
					
					// Clamps the level into the chargeUpTime range. Level 5 with 3 entries uses
					// index 2.
					int i = Mathf.Clamp(curLevel, 0, gachaData.chargeUpTime.Count - 1);
					
					if(curLevel < 0)
					{
						goCompleteEvolutionButt.SetActive(false);
						goSpeedUpButt.SetActive(false);
						goUpgradeButt.SetActive(false);
						goNotYetUnlocked.SetActive(true);
						warningPanel.SetActive(false);
					}
					else if(PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana < gachaData.chargeUpTime[i])
					{
						goCompleteEvolutionButt.SetActive(false);
						goSpeedUpButt.SetActive(false);
						goUpgradeButt.SetActive(false);
						goNotYetUnlocked.SetActive(false);
						warningPanel.SetActive(true);
						
						// A requirement of 12 with maxMana 10 gives "YOU NEED 2 MORE BUBBLES". A
						// shortfall of 1 uses the singular.
						int bubblesNeeded = gachaData.chargeUpTime[i] - PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana;
						if(bubblesNeeded == 1)
						{
							warningLabel.text = "YOU NEED " + bubblesNeeded + " MORE BUBBLE TO UPGRADE.";
						}
						else
						{
							warningLabel.text = "YOU NEED " + bubblesNeeded + " MORE BUBBLES TO UPGRADE.";
						}

					}
					else
					{
						goCompleteEvolutionButt.SetActive(false);
						goSpeedUpButt.SetActive(false);
						goUpgradeButt.SetActive(true);
						warningPanel.SetActive(false);
						// Level 1 shows pearlUpgradeCost[0]. Levels past the list's end show its
						// last entry.
						int index = Mathf.Clamp(curLevel - 1, 0, gachaData.pearlUpgradeCost.Count - 1);
						upgradePriceLabel.text = gachaData.pearlUpgradeCost[index].ToString();
					}
				}
			}
		}
		
		UIDataManager.Instance.ChangeValue( "PEARLS",  PlayerProfile.GetInstance().Pearls.ToString());
	}
	
	/// <summary>
	/// Clears the old button's selected look, points the info panel at the new pub, then assigns
	/// through the property to refresh the buttons.
	/// </summary>
	public void OnSelectItem(uGachaInventoryItem pSelectedPub)
	{
		if(SelectedPubButton != null)
		{
			SelectedPubButton.SetAsSelected(false);
		}
		
		pubinfo.DisplayedPub = pSelectedPub.GachaponId;
		
		SelectedPubButton = pSelectedPub;
	}

	public void CloseWindow()
	{
		// Tutorial gate, also used by SpeedUp, Upgrade, Evolve and OnWarningTapped. The action
		// proceeds when there is no tutorial system, when no tutorial is running, or when the
		// tutorial accepts this screen and button pair.
		if(TutorialSystem.Instance == null ||
		   !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen", "CloseWindow")))
		{
			// The map load runs as the loading screen's callback.
			BCTransitionHandler.Instance.ShowLoadingScreen(LoadAdventureMap);
		}
	}
	
	private void LoadAdventureMap()
	{
		// Loads asynchronously when a Pro license is present, otherwise with a blocking LoadLevel.
		if(Application.HasProLicense())
		{
			Application.LoadLevelAsync("AdventureMap_BC2");
		}
		else
		{
			Application.LoadLevel("AdventureMap_BC2");
		}
	}
	
	public void SpeedUp()
	{
		if(TutorialSystem.Instance == null ||
		   !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen", "SpeedUp")))
		{
			DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData( SelectedPubButton.GachaponId );
			
			// The price comes from the button's stored remaining time, the same value Update shows
			// on the label.
			int goldCost = DCBuildSpeedUpScreen.GetGoldCostFromRemaingingTime(SelectedPubButton.SecondsRemainingInUpgrade);
			
			// Share of the upgrade already done, sent to analytics. A total of 600 with 150
			// remaining gives 0.75.
			float percentComplete = (SelectedPubButton.TotalUpgradeTimeInSeconds - SelectedPubButton.SecondsRemainingInUpgrade)/ SelectedPubButton.TotalUpgradeTimeInSeconds;
			int levelAfterUpgrade  = PlayerProfile.GetInstance().GetGachaponLevel(SelectedPubButton.GachaponId) + 1;
			// Item id for the level being reached: "<id>_3" when the pub is at level 2.
			string pubSpeedUpId = SelectedPubButton.GachaponId + "_" + levelAfterUpgrade;
			
			if(PlayerProfile.GetInstance().GetGold() >= goldCost)
			{
				DCPurchasingHelper.BuyUpgradeSpeedup(goldCost, pubSpeedUpId,
					delegate(bool success) {
						if (success)
						{
							// On a successful purchase, the wait time is cleared in the profile
							// before the buttons and the gold display are refreshed.
							PlayerProfile.GetInstance ().RemovePubUpgradeWaitTime (SelectedPubButton.GachaponId);
							UpdateUpgradeButtons();
							SelectedPubButton.SetAsReadyToEvolve();
							UIDataManager.Instance.ChangeValue( "gold", PlayerProfile.GetInstance ().GetGold ().ToString ());
							AnalyticsManager.GetInstance().GetAnalytics().PetUpgradeSpeedUp(pubSpeedUpId, percentComplete, goldCost);
						}
						else
						{
						    Debug.LogError("Error completing upgrade speedup.");
						}
				
				});
			}
			else
			{
				// When gold is short, the shared gold screen opens on its gold panel instead.
				uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
				getGoldScreen.SetPanelToGold();
				getGoldScreen.SetIsInBubblepedia(this);
				uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
				
				UIDataManager.Instance.ChangeValue( "gold", PlayerProfile.GetInstance().GetGold().ToString());
			}
		}
	}
	
	public void Upgrade()
	{
		if(TutorialSystem.Instance == null ||
		   !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen", "Upgrade")))
		{
	
			int curLevel = PlayerProfile.GetInstance().GetGachaponLevel( SelectedPubButton.GachaponId );
		
			DCGachaponData gachaData = DCGachaponDataManager.GetInstance().GetGachaponData(SelectedPubButton.GachaponId);
			
			// The cost of going from the current level sits at index curLevel - 1. Level 1 reads
			// pearlUpgradeCost[0].
			int pearlCost = gachaData.pearlUpgradeCost[curLevel - 1];
			// Used only in the shortfall branch, where it is positive.
			int neededPearls = pearlCost - PlayerProfile.GetInstance().Pearls;
			
			int levelAfterUpgrade = curLevel + 1;
			
			if(PlayerProfile.GetInstance().Pearls >= pearlCost)
			{
				// Both analytics calls run before the deduction, so PearlLoss receives the
				// pre-spend balance.
				AnalyticsManager.GetInstance().GetAnalytics().DCPubUpgradeEvent(SelectedPubButton.GachaponId, levelAfterUpgrade, 0, pearlCost);
				AnalyticsManager.GetInstance().GetAnalytics().PearlLoss (pearlCost, SelectedPubButton.GachaponId + "_" + levelAfterUpgrade, PlayerProfile.GetInstance().Pearls);
				
				PlayerProfile.GetInstance().Pearls -= pearlCost;
				// Starts the timer in the profile, then copies it onto the button that drives the
				// speed-up price.
				PlayerProfile.GetInstance().StartPubUpgrade(SelectedPubButton.GachaponId);
				SelectedPubButton.SecondsRemainingInUpgrade = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(SelectedPubButton.GachaponId);
				SelectedPubButton.SetAsUpgrading();
				
				UpdateUpgradeButtons();
				UIDataManager.Instance.ChangeValue( "gold", PlayerProfile.GetInstance ().GetGold ().ToString ());
			}
			else
			{
				// Offers to cover the missing pearls with gold, priced by DCBuildSpeedUpScreen.
				DCNotEnoughPearls notEnoughPearlsScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("NotEnoughPearls") as DCNotEnoughPearls;
				notEnoughPearlsScreen.IsInBubblepedia = true;	
				int goldCost = DCBuildSpeedUpScreen.GetGoldCostForMissingPearls( neededPearls, true );
				notEnoughPearlsScreen.Initialize(
					goldCost, 
					neededPearls,
					SelectedPubButton.GachaponId + "_" + levelAfterUpgrade,
					delegate(bool success) {
						if (success)
						{																		
							AnalyticsManager.GetInstance().GetAnalytics().PearlLoss (PlayerProfile.GetInstance().Pearls, SelectedPubButton.GachaponId + "_" + levelAfterUpgrade, PlayerProfile.GetInstance().Pearls);
							// On success, all current pearls are spent and the rest is covered by
							// gold, so the upgrade is logged with the gold cost and 0 pearls.
							PlayerProfile.GetInstance().Pearls = 0;
							AnalyticsManager.GetInstance().GetAnalytics().DCPubUpgradeEvent(SelectedPubButton.GachaponId, levelAfterUpgrade, goldCost, 0);
							PlayerProfile.GetInstance().StartPubUpgrade(SelectedPubButton.GachaponId);
							SelectedPubButton.SecondsRemainingInUpgrade = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(SelectedPubButton.GachaponId);
							SelectedPubButton.SetAsUpgrading();
							UpdateUpgradeButtons();
						}
						UIDataManager.Instance.ChangeValue( "gold", PlayerProfile.GetInstance ().GetGold ().ToString ());
					},
					delegate{UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());});
				
				uGUIScreenManager.GetInstance().AnimationSafeShow("NotEnoughPearls");
		
			}
		}
	}
	
				
	public void Evolve()
	{
		if(TutorialSystem.Instance == null ||
		   !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen", "Evolve")))
		{
			// All evolution work runs inside the loading-screen callback. It sets the static pub
			// id the evolution scene reads, completes the upgrade, resets the button to unlocked,
			// tries to equip the pub, then loads the scene.
			BCTransitionHandler.Instance.ShowLoadingScreen(() =>
			                                               {
				DCEvolutionScreen.pubIdToEvolve = SelectedPubButton.GachaponId;
				PlayerProfile.GetInstance().CompletePubUpgrade( SelectedPubButton.GachaponId );
				SelectedPubButton.Initialize();
				SelectedPubButton.SetAsUnlocked();
				UpdateUpgradeButtons();
				
				EquipPubIfTheresAFreeSlot(SelectedPubButton.GachaponId);
				
				if(Application.HasProLicense())
				{
					Application.LoadLevelAsync(EVOLUTION_SCREEN);
				}
				else
				{
					Application.LoadLevel(EVOLUTION_SCREEN);
				}
			});
			
			// Runs right away, not after the loading-screen callback.
			UIDataManager.Instance.ChangeValue( "gold", PlayerProfile.GetInstance().GetGold().ToString());
		}
	}
	
	/// <summary>
	/// Leaves the list unchanged if the pub is already equipped. Otherwise it fills the first
	/// empty-string slot, or appends when fewer entries exist than slots. ["a","","c"] with "d"
	/// becomes ["a","d","c"]. The list is written back even when no slot was free.
	/// </summary>
	private void EquipPubIfTheresAFreeSlot(string pubId)
	{
		List<string> list = new List<string>( PlayerProfile.GetInstance().GetCurrentlyEquippedPubs() );
		if( list.Contains( pubId ) )
		{
			//already in it
			return;
		}
		
		if( list.Contains( string.Empty ) )
		{
			int emptyIndexFirst = list.IndexOf(string.Empty);
			list[emptyIndexFirst] = pubId;
		}
		else if( list.Count < PlayerProfile.GetInstance().GetNumberOfPubSlots() )
		{
			list.Add( pubId );
		}
		
		PlayerProfile.GetInstance().SetEquippedGachapon(list.ToArray());
	}
	
	private void Update()
	{
		
	
		if (SelectedPubButton != null && SelectedPubButton.isUpgrading)
		{
			// Recomputes the speed-up price every frame from the button's remaining seconds while
			// it is upgrading.
			speedUpPriceLabel.text = DCBuildSpeedUpScreen.GetGoldCostFromRemaingingTime(SelectedPubButton.SecondsRemainingInUpgrade).ToString(); 	
		}
		
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			
			//if a not enough pearls screen is up, we don't want to close
			DCNotEnoughPearls screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("NotEnoughPearls") as DCNotEnoughPearls;
			if(screen.IsDisplayed)
			{
				return;
			}
			
            CloseWindow();
		}
	}
	
	public void OnWarningTapped()
	{
		if(TutorialSystem.Instance == null ||
		   !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen", "OnWarningTapped")))
		{
			
			// Opens the shared gold screen on its items panel, linked back to this screen.
			uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			getGoldScreen.SetPanelToItems();
			getGoldScreen.SetIsInBubblepedia(this);
			uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
		}
	}
	
	public void RewardWithGoldFromEventSlot()
	{
		// One-time reward: once the PlayerPrefs flag is 1, later calls return without paying. The
		// flag is stored before the gold is added.
		if(PlayerPrefs.HasKey("InventoryScreenRewardWithGoldFromEventSlot") && PlayerPrefs.GetInt("InventoryScreenRewardWithGoldFromEventSlot") == 1)
		{
			return;
		}
		
		PlayerPrefs.SetInt("InventoryScreenRewardWithGoldFromEventSlot", 1);
		
		// Pays the first COST_PER_SLOT entry.
		PlayerProfile.GetInstance().AddGold(GameConstants.COST_PER_SLOT[0],"RewardWithGoldFromEventSlot");
		UIDataManager.Instance.ChangeValue( "gold",  PlayerProfile.GetInstance().GetGold().ToString());
		
	}
	
	public void RewardWithGoldFromEventMana()
	{
		// The same one-time guard as the slot reward, under its own key.
		if(PlayerPrefs.HasKey("InventoryScreenRewardWithGoldFromEventMana") && PlayerPrefs.GetInt("InventoryScreenRewardWithGoldFromEventMana") == 1)
		{
			return;
		}
		
		PlayerPrefs.SetInt("InventoryScreenRewardWithGoldFromEventMana", 1);
		
		// Pays the first COST_PER_MANA entry.
		PlayerProfile.GetInstance().AddGold(GameConstants.COST_PER_MANA[0],"RewardWithGoldFromEventMana");
		UIDataManager.Instance.ChangeValue( "gold",  PlayerProfile.GetInstance().GetGold().ToString());
		
	}
	
	/// <summary>
	/// Attached to every uiButtonList button in Awake.
	/// </summary>
	public void ButtonTapSFX()
	{
		DCSoundManager.GetInstance().PlaySfx( "Button", false, 0f );
	}
}
