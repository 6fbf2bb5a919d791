using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A UI Screen that receives a map cube parameter containing data that was
/// inputted by the user by tapping a map cube in the map.
/// </summary>
public class DCChapterGateScreen : DCTweenBundledDCUIComponent {

	//------------------------------------------
	// CLASS CONSTANTS
	//------------------------------------------

	/// <summary>
	/// The amount of gold needed to unlock a chapter.
	/// </summary>
	private const int GOLD_COST_FOR_UNLOCKING = 8;
	
	//------------------------------------------
	// CLASS VARIABLES
	//------------------------------------------

	/// <summary>
	/// Stores the map cube that was selected.
	/// </summary>
	private MapCube selectedMapCube;

	/// <summary>
	/// The level number of the selected gate.
	/// </summary>
	private int gateIdSelected;

	[SerializeField] private List<GameObject> passportIconsOn = null;
	[SerializeField] private List<GameObject> passportIconsOff = null;
	[SerializeField] private GameObject viewForFull = null;
	[SerializeField] private GameObject viewForNotFull = null;
	[SerializeField] private GameObject mapPieceSearchTimerView = null;
	[SerializeField] private GameObject searchForMapPieceButtonView = null;
	[SerializeField] private GameObject requestMapPieceFromFriendsButton = null;
	[SerializeField] private UILabel searchTimerLabel = null;

	/// <summary>
	/// Whether the search timer label is refreshed every frame.
	/// </summary>
	private bool willUpdateTimer;

	/// <summary>
	/// The current map piece search.
	/// </summary>
	private LottoResult lottoResult;
	
	//------------------------------------------
	// CLASS PROPERTIES
	//------------------------------------------

	/// <summary>
	/// Gets or sets the selectedMapCube.
	/// </summary>
	/// <value>The selected <c>MapCube</c>.</value>
	public MapCube SelectedMapCube {
		get {
			return this.selectedMapCube;	
		}
		set {
			this.selectedMapCube = value;
			this.gateIdSelected = this.selectedMapCube.LevelNumber;
			SetNumberOfPassports();
		}
	}

	//------------------------------------------
	// MEMBER METHODS
	//------------------------------------------

	/// <summary>
	/// Reads the current map piece search and updates the views accordingly.
	/// </summary>
	private void InitializeLotto() {
		UserProgressController controller = UserProgressHandler.GetInstance().Controller;
		this.lottoResult = controller.GetLottoResult();

		if (!controller.CanPassGate(this.gateIdSelected)) {
			if (PPLSDK.IsLoggedIn && this.requestMapPieceFromFriendsButton != null) {
				this.requestMapPieceFromFriendsButton.SetActive(true);
			} else if (this.requestMapPieceFromFriendsButton != null) {
				this.requestMapPieceFromFriendsButton.SetActive(false);
			}

			if (this.lottoResult.Status == LottoResult.LottoStatus.NoLotto) {
				this.searchForMapPieceButtonView.SetActive(true);
				this.mapPieceSearchTimerView.SetActive(false);
				SetNumberOfPassports();
			} else if (this.lottoResult.Status == LottoResult.LottoStatus.Pending) {
				this.searchForMapPieceButtonView.SetActive(false);
				this.mapPieceSearchTimerView.SetActive(true);
			} else if (this.lottoResult.Status == LottoResult.LottoStatus.Finished) {
				if (this.lottoResult.Result) {
					PlayerProfile.GetInstance().AddOneBoughtMapPieceToGate(this.gateIdSelected);
				}
				this.searchForMapPieceButtonView.SetActive(true);
				this.mapPieceSearchTimerView.SetActive(false);
				SetNumberOfPassports();
				controller.ClearLotto();
			}
		}
	}

	/// <summary>
	/// Sets the number of passports.
	/// </summary>
	[Obsolete]
	private void SetNumberOfPassports() {
	}

	/// <summary>
	/// Starts a search for a map piece unless one is already running.
	/// </summary>
	public void SearchForMapPiece() {
		if (this.lottoResult != null && this.lottoResult.Status == LottoResult.LottoStatus.Pending) {
			return;
		}

		Debug.Log("Search For Map Piece");
		RollLotto();
	}

	private void RollLotto() {
		DCLottoGenerator generator = new DCLottoGenerator(this.gateIdSelected);
		this.lottoResult = UserProgressHandler.GetInstance().Controller.SetupLotto(generator);
		this.searchForMapPieceButtonView.SetActive(false);
		this.mapPieceSearchTimerView.SetActive(true);
	}

	/// <summary>
	/// Asks friends for a map piece of the selected gate.
	/// </summary>
	public void AskFromFriends() {
		if (!PPLSDK.IsLoggedIn) {
			return;
		}

		PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.MapPiece, delegate(bool success) {
			AskFromFriendCallBack(success);
		}, this.gateIdSelected);
	}

	private void AskFromFriendCallBack(bool successful) {
		if (successful) {
			DCUIManager.Instance.Show("FriendMapPieceRequestSuccessfulPopUp");
		} else {
			DCUIManager.Instance.Show("FriendMapPieceRequestFailedPopUp");
		}
	}

	private void ShowMapPieceFoundNotification() {
		if (PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(this.gateIdSelected)) {
			DCUIManager.Instance.Show("MapHUD");
		} else {
			string topMostUiName = DCUIManager.Instance.GetTopMostUiName();
			if (topMostUiName == "MapHUD" || topMostUiName == "ChapterGateScreen") {
				DCUIManager.Instance.Show("MapPieceFound");
			}
		}

		AdventureMapController.GetInstance().UpdateAllChapterGateViews();
		this.searchForMapPieceButtonView.SetActive(true);
		this.mapPieceSearchTimerView.SetActive(false);
		SetNumberOfPassports();
		UserProgressHandler.GetInstance().Controller.ClearLotto();
	}

	/// <summary>
	/// Unlocks the chapter with gold, or opens the GetGold screen when
	/// the player does not have enough gold.
	/// </summary>
	public void UnlockUsingGold() {
		if (PlayerProfile.GetInstance().GetGold() >= GOLD_COST_FOR_UNLOCKING) {
			int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
			DCPurchasingHelper.BuyChapterUnlocking(selectedLevel, GOLD_COST_FOR_UNLOCKING, delegate(bool success) {
				if (success) {
					OnMapPurchaseComplete();
				} else {
					Debug.Log("Map Gold Purchase failed!");
				}
			});
		} else {
			GetGold getGold = DCUIManager.Instance.GetUIComponent("GetGold") as GetGold;
			getGold.returningUi = "ChapterGateScreen";
			this.ReturningUi = "GetGold";
			Hide();
		}
	}

	[Obsolete]
	private void OnMapPurchaseComplete() {
	}

	/// <summary>
	/// Closes this screen and returns to the MapHUD.
	/// </summary>
	public void Close() {
		this.willUpdateTimer = false;
		this.ReturningUi = "MapHUD";
		Hide();
	}
	
	//------------------------------------------
	// ANIMATION
	//------------------------------------------
	
	/// <summary>
	/// Plays the Show tween bundle.
	/// </summary>
	public override void Show() {
		InitializeLotto();
		base.Show();
		this.tweenBundle.GetSequence("SHOW").StopSequence();
		this.tweenBundle.GetSequence("SHOW").BeginSequence(delegate() {
			this.willUpdateTimer = true;
			ShowMapSearchResultsUI();
		});
	}
	
	/// <summary>
	/// Hides the screen and refreshes the map markers.
	/// </summary>
	public override void Hide() {
		base.Hide();
		AdventureMapController.GetInstance().RefreshMarkers();
	}

	private void Update() {
		if (this.willUpdateTimer) {
			UpdateSearchTimerText();
		}
	}

	private void UpdateSearchTimerText() {
		if (this.lottoResult == null) {
			return;
		}

		if (this.lottoResult.Status == LottoResult.LottoStatus.Pending) {
			TimeSpan timeRemaining = this.lottoResult.EndTime - DateTime.UtcNow;
			if (timeRemaining.TotalSeconds > 0d) {
				this.searchTimerLabel.text = timeRemaining.Hours.ToString("0") + ":" + timeRemaining.Minutes.ToString("00") + ":" + timeRemaining.Seconds.ToString("00");
			} else {
				InitializeLotto();
				ShowMapSearchResultsUI();
			}
		} else if (this.lottoResult.Status == LottoResult.LottoStatus.Finished) {
			InitializeLotto();
			ShowMapSearchResultsUI();
		}
	}

	private void ShowMapSearchResultsUI() {
		UserProgressController controller = UserProgressHandler.GetInstance().Controller;
		if (!controller.CanPassGate(this.gateIdSelected) && this.lottoResult.Status == LottoResult.LottoStatus.Finished) {
			if (this.lottoResult.Result) {
				ShowMapPieceFoundNotification();
			} else {
				string topMostUiName = DCUIManager.Instance.GetTopMostUiName();
				if (topMostUiName == "MapHUD" || topMostUiName == "ChapterGateScreen") {
					DCUIManager.Instance.Show("MapPieceNotFound");
				}
			}
		}
	}
}
