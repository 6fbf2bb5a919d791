/*
 * Runs the pub encyclopedia screen. On Awake it hides the detail panel, shows the first page, adds
 * a tap sound to each listed UI button and gives each pub button a locked, unlocked, upgrading or
 * ready-to-evolve look from the player profile. Selecting a pub sends its id to the detail panel
 * and shows it. Closing the screen, once any running tutorial allows it, loads the adventure map
 * behind a loading screen. Two gold rewards can each be granted once, guarded by PlayerPrefs
 * flags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class DCBubblepedia : MonoBehaviour {

	[SerializeField]List<uGachaInventoryItem> pubButtonList;
	[SerializeField]List<Button> uiButtonList = new List<Button>();
	[SerializeField]DCBubblepediaPUBInformation pubinfo;
	[SerializeField]List<GameObject> pages;
	[SerializeField] Text pageText;

	private string[] allPubIds;
	private List<string> gachaponInInv;
	private string[] equippedPubs;

	/// <summary>
	/// Index into pages. GoToCurrentPage wraps it, so GoToNextPage can keep incrementing it.
	/// </summary>
	private int curPageIdx;

	private uGachaInventoryItem selectedPubButt;

	void Awake(){
		pubinfo.Hide();
		curPageIdx = 0;
		GoToCurrentPage();

		if(uiButtonList != null){
			foreach(Button butt in uiButtonList){
				Debug.Log("Adding Button Tap Listener To : "+butt.name);
				butt.onClick.AddListener(new UnityEngine.Events.UnityAction(this.ButtonTapSFX));
			}
		}
		allPubIds = DCGachaponDataManager.GetInstance().GetGachaponIds();
		Initialize();

		DCAnalytics.GetAnalytics().DCViewScreen(Analytics.ScreenType.Bubblepedia,DCAnalytics.GetAnalytics().lastScreenType);

	}

	public void GoToNextPage(){
		curPageIdx++;
		GoToCurrentPage();
	}
	void GoToCurrentPage(){
		// Wraps past the last page: with 3 pages, index 3 becomes 0 and the label reads PAGE 1 OF
		// 3.
		curPageIdx = curPageIdx%pages.Count;

		for(int i = 0; i < pages.Count; i++){
			GameObject obj = pages[i];
			if(i == curPageIdx){
				obj.SetActive(true);
			}else{
				obj.SetActive(false);
			}
		}
		pageText.text ="PAGE "+(curPageIdx+1)+" OF "+pages.Count;
	}

	public void UpdateUpgradeButtons(){
		pubinfo.UpdateUpgradeButton();
	}
	void Start () {
		BCTransitionHandler.Instance.HideActiveScreen();
	}

	void Initialize(){
		gachaponInInv = new List<string>(PlayerProfile.GetInstance().GetListOfPubInInventory());
		equippedPubs = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();

		for(int i =0; i < pubButtonList.Count; i++){
			string gachaponId = pubButtonList[i].GachaponId;
			pubButtonList[i].Initialize();

			//if this gachapon pet is already in the inventory
			if(gachaponInInv.Contains(gachaponId)){
				//set to "unlocked"
				PlayerProfile pp = PlayerProfile.GetInstance();
				float time = pp.GetRemainingPubUpgdradeTimeInSeconds(gachaponId);
				bool isMaxed = pp.IsPubAvailable(gachaponId);
				// The two flags never hold together. With 40 seconds left and IsPubAvailable
				// false, the button is upgrading. With 0 seconds left and IsPubAvailable false, it
				// is ready to evolve. With IsPubAvailable true and no time left, neither flag is
				// set and the button shows as unlocked.
				pubButtonList[i].isReadyToEvolve = (!isMaxed && time <= 0) ? true: false;
				pubButtonList[i].isUpgrading = (!pubButtonList[i].isReadyToEvolve && time > 0) ? true: false;

				if(pubButtonList[i].isReadyToEvolve && !pubButtonList[i].isUpgrading){
					pubButtonList[i].SetAsReadyToEvolve();
				}else if(pubButtonList[i].isUpgrading && !pubButtonList[i].isReadyToEvolve){
					pubButtonList[i].SecondsRemainingInUpgrade = time;
					pubButtonList[i].SetAsUpgrading();
				}else{
					pubButtonList[i].SetAsUnlocked();
				}

				continue;
			}
			//else
			//	display "lock" icon
			pubButtonList[i].SetAsLocked();
		}
	}
	public uGachaInventoryItem SelectedPubButton{
		get{
			return selectedPubButt;
		}
		// Setting the selection also points the detail panel at the new pub's id.
		set{
			selectedPubButt = value;
			pubinfo.DisplayedPub = selectedPubButt.GachaponId;
		}
	}
	public void OnSelectItem(uGachaInventoryItem pSelectedPub){
		pubinfo.DisplayedPub = pSelectedPub.GachaponId;	//show the info in the pub list on the left side of screen
		SelectedPubButton = pSelectedPub;	//set selected pub to display bio
		pubinfo.Show();
	}
	public void CloseWindow(){
		// Closing goes ahead when there is no tutorial system, no tutorial is running, or the
		// running tutorial accepts this click. Otherwise the tap does nothing.
		if(TutorialSystem.Instance == null || (!TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen", "CloseWindow")))){
			BCTransitionHandler.Instance.ShowLoadingScreen(LoadAdventureMap);
		}
	}
	void LoadAdventureMap(){
		// Loads asynchronously only with a Pro license and otherwise uses a blocking load.
		if(Application.HasProLicense()){
			Application.LoadLevelAsync("AdventureMap_BC2");
		}else{
			Application.LoadLevel ("AdventureMap_BC2");
		}
	}

	/// <summary>
	/// Equips the pub if there is a free slot.
	/// </summary>
	/// <param name="pubId">Pub identifier.</param>
	public static void EquipPubIfTheresAFreeSlot(string pubId){
		List<string> currEqipped = new List<string>(PlayerProfile.GetInstance().GetCurrentlyEquippedPubs());

		//if it is alreay equipped, do nothing.
		if(currEqipped.Contains(pubId)){
			return;
		}

		// The first empty string marks a free slot, so equipping d on [a, '', c] gives [a, d, c].
		// If no slot is empty, the id is appended only while there are fewer entries than the
		// profile's slot count.
		if(currEqipped.Contains(string.Empty)){	//if theres an empty slot.
			int emptySlotIdx = currEqipped.IndexOf(string.Empty);
			currEqipped[emptySlotIdx] = pubId;
		}else if(currEqipped.Count < PlayerProfile.GetInstance().GetNumberOfPubSlots()){
			currEqipped.Add(pubId);
		}

		// The list is written back even when nothing changed, so a full set of slots is saved
		// unchanged.
		PlayerProfile.GetInstance().SetEquippedGachapon( currEqipped.ToArray() );
	}

	void Update(){
	}

	public void RewardWithGoldFromEventSlot(){
		// One-time reward: the flag is set before the gold is added, so every later call returns
		// here.
		if(PlayerPrefs.HasKey("InventoryScreenRewardWithGoldFromEventSlot") && PlayerPrefs.GetInt("InventoryScreenRewardWithGoldFromEventSlot") == 1){
			return;
		}
		PlayerPrefs.SetInt("InventoryScreenRewardWithGoldFromEventSlot", 1);
		PlayerProfile.GetInstance().AddGold(GameConstants.COST_PER_SLOT[0], "RewardWithGoldFromEventSlot");

		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}
	public void RewardWithGoldFromEventMana(){
		if(PlayerPrefs.HasKey("InventoryScreenRewardWithGoldFromEventMana") && PlayerPrefs.GetInt("InventoryScreenRewardWithGoldFromEventMana")==1){
			return;
		}
		PlayerPrefs.SetInt("InventoryScreenRewardWithGoldFromEventMana", 1);
		PlayerProfile.GetInstance().AddGold(GameConstants.COST_PER_MANA[0], "RewardWithGoldFromEventMana");

		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}

	public void ButtonTapSFX(){
		DCSoundManager.GetInstance().PlaySfx("Button", false, 0);
	}
}
