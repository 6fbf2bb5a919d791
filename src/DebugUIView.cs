/*
 * Debug shortcuts: each public method opens one screen by passing its name to
 * ViewHandler.Instance.ShowViewWithNullProperty. The names are plain string literals, so a renamed
 * or misspelled view is not caught at compile time. Only the string differs from method to method,
 * and the class keeps no state. MapCheats breaks the On...Clicked naming pattern but works the
 * same way.
 */
using UnityEngine;

public class DebugUIView : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

	public void OnGetHeartsClicked()
	{
		ViewHandler.Instance.ShowViewWithNullProperty("GetMoreHearts");
	}

	public void OnGetGoldClicked()
	{
		ViewHandler.Instance.ShowViewWithNullProperty("GetGold");
	}

	public void OnBubbleShopClicked()
	{
		ViewHandler.Instance.ShowViewWithNullProperty("BubbleShop");
	}

	public void OnLevelBriefingClicked()
	{
		ViewHandler.Instance.ShowViewWithNullProperty("MapLevelBriefingScreen");
	}

	public void OnFBLoginLogoutClicked()
	{
		ViewHandler.Instance.ShowViewWithNullProperty("FBLoginLogoutScreen");
	}

	public void OnChapterSelectClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("ChapterSelectScreen");
	}

	public void OnBuildScreenClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("BuildScreen");
	}

	public void OnBuildSpeedUpClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("BuildSpeedUpScreen");
	}

	public void OnAchievementsClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("AchievementsScreen");
	}

	public void MapCheats()
	{
		ViewHandler.Instance.ShowViewWithNullProperty("CheatsScreen");
	}

	public void OnInGameHUDClicked(){
		ViewHandler.Instance.ShowViewWithNullProperty("InGameHUD");
	}
	
	public void OnGameOptionsClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("OptionScreen");
	}
	
	public void OnWinButtonClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("WinScreen");
	}

	public void OnLoseButtonClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("LoseScreen");
	}

	public void OnRateUsClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("RateGameScreen");
	}

	public void OnChapterGateClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("ChapterGateScreen");
	}

	public void OnOutOfMovesClicked(){
		// This name contains a space and a hyphen and must match the view's name exactly.
		ViewHandler.Instance.ShowViewWithNullProperty("Pre-Roulette Screen");
	}

	public void OnRouletteClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("RouletteScreen");
	}

	public void OnPromoPacksClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("PromoPacks");
	}

	public void OnFBShareClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("FBSharePopup");
	}
	
	public void OnClaimSuccessClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("ClaimSuccessDialog");	
	}
	
	public void OnNotEnoughClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("NotEnoughPopup");	
	}
	
	public void OnNotifClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("NotificationDialog");
	}
	
	public void OnManaFillClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("ManaFillPopup");	
	}
	
	public void OnInfoClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("GeneralInformation");
	}
	
	public void OnHowToPlayClicked() {
		ViewHandler.Instance.ShowViewWithNullProperty("HowToPlay");	
	}
}
