/*
 * Shows the heart refill popup, where the player buys the missing hearts with gold or asks friends
 * for one. While it is open, the HeartTimer calls back on each redraw, which refreshes the map HUD
 * hearts and the refill cost label. The purchase reads its price back from that label, so
 * Initialize must write the cost before any buy click. If gold is short, this popup hides and
 * opens GetGold with a screen to return to.
 */
using UnityEngine;

public class GetMoreHearts : DCUIComponent {

	[SerializeField]private	HeartTimer heartTimer;
	[SerializeField]private UILabel heartRefillCost;
	
	[SerializeField]private TweenCreatorBundle tweenBundle;
	
	/// <summary>
	/// Set by ShowFromScreen but reset to MapHUD on close, so closing always returns to the map
	/// HUD.
	/// </summary>
	private string fromScreen = "MapHUD";

	protected override void Awake ()
	{
		base.Awake ();
	}
	
	void OnDestroy()
	{
		this.heartTimer = null;
		
		this.tweenBundle.StopAllSequences();
		this.tweenBundle = null;
	}
	
	public override void Show ()
	{
		base.Show();
		
		this.Initialize();
		
		AnalyticsManager.GetInstance().GetAnalytics().DCSelectRefillHeart();
		
		this.tweenBundle.GetSequence("SHOW").BeginSequence(EnableInput);
	}
	
	public override void Hide ()
	{
		// Stopping the timer also drops its callback, so no refresh runs while the popup is
		// hidden.
		this.heartTimer.DisableTimerUpdate();
		
		base.Hide();
	}
	
	public void ShowFromScreen(string prevScreen, bool callShowMethod = true)
	{
		this.fromScreen = prevScreen;
		
		// Passing false only records the caller. MapBriefingScreen does this and then shows the
		// popup through the UI manager.
		if(callShowMethod)
		{
			this.Show();
		}
	}
	
	public void OnCloseClick()
	{
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate
		{
			this.fromScreen = "MapHUD";
			
			if(DCUIManager.Instance != null)
			{
				DCUIManager.Instance.Show(this.fromScreen);
			}
		});
	}
	
	public void OnFullHeartClick()
	{
		// When hearts are full, the button does nothing.
		if(!UserItemHandler.GetInstance().Controller.IsHeartFull())
		{
			this.PurchaseFullHearts();
		}
	}
	
	public void OnFBClick()
	{
		if(!PPLSDK.IsLoggedIn) return;
		PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.Heart, delegate(bool success){
			if(success)
			{
				Debug.Log("Successfully Sent!");
				AnalyticsManager.GetInstance().GetAnalytics().DCViralAction(DCAnalytics.DCViralActionType.Action_304_RequestHeart);
			}
			else
			{
				Debug.Log("Cancelled!");
			}
			
		}, 0);
	}
	
	private void Initialize()
	{
		this.heartTimer.ActivateTimerUpdate(this.OnHeartRefillComplete);
		this.UpdateHeartRefillCost();
	}
	
	/// <summary>
	/// Runs whenever the timer redraws, not only when a heart arrives, so it re-reads hearts and
	/// cost on each tick.
	/// </summary>
	private void OnHeartRefillComplete()
	{
		if(DCUIManager.Instance == null) return;
		
		MapHud actualMapHud = DCUIManager.Instance.GetUIComponent("MapHUD") as MapHud;
		if(actualMapHud != null)
		{
			actualMapHud.UpdateHearts();
		}
		
		this.UpdateHeartRefillCost();
		
	}
	
	private void UpdateHeartRefillCost()
	{
		int currentHeartsAmount = PlayerProfile.GetInstance().GetHearts();
		int totalRefillCost = 0;
		
		if(!PlayerProfile.GetInstance().IsHeartsFull())
		{
			// Each missing heart costs two gold. With a max of 5 and 2 current hearts, the cost is
			// (5 - 2) * 2 = 6.
			totalRefillCost = (PlayerProfile.GetInstance().GetMaxHearts() - currentHeartsAmount) * 2;
		}
		
		this.heartRefillCost.text = "" + totalRefillCost;
	}
	
	private void PurchaseFullHearts()
	{
		// The price is parsed from the label text that UpdateHeartRefillCost wrote.
		int totalHeartRefillCost = int.Parse(this.heartRefillCost.text);
		int playerGoldAmount = PlayerProfile.GetInstance().GetGold();
		
		if(playerGoldAmount < totalHeartRefillCost)
		{
			Debug.Log("Player does not have enough gold!");
			this.ShowGoldScreen();
			return;
		}
		
		int currentHeartsAmount = UserItemHandler.GetInstance().Controller.Hearts;
		int heartsToFill = PlayerProfile.GetInstance().GetMaxHearts() - currentHeartsAmount;
		
		DCPurchasingHelper.BuyHeart(totalHeartRefillCost, heartsToFill, delegate(bool success){
			if(success)
			{
				this.OnHeartPurchaseComplete();
				this.OnCloseClick();
			}
			else
			{
				Debug.Log("Refill Heart Purchase failed!");
			}
		});
	}
	
	private void OnHeartPurchaseComplete()
	{
		//First get the current heart count from the user
		int currentHeartCount = UserItemHandler.GetInstance().Controller.Hearts;
		//Find how much the user has to be filled
		uint toFill = (uint)(PlayerProfile.GetInstance().GetMaxHearts() - currentHeartCount);
		// toFill is recomputed after the purchase callback instead of reusing heartsToFill, and
		// the same amount is reported to analytics.
		UserItemHandler.GetInstance().Controller.AddHeart(toFill);
		AnalyticsManager.GetInstance().GetAnalytics().DCGetRefillHeart((int) toFill);
		
		//Update the texts
		this.UpdateHeartRefillCost();
		this.heartTimer.UpdateTimerTextToFull();
		
		if(DCUIManager.Instance != null)
		{
			MapHud actualMapHud = DCUIManager.Instance.GetUIComponent("MapHUD") as MapHud;
			
			if(actualMapHud == null)
			{
				return;
			}
			
			actualMapHud.UpdateHearts();
			actualMapHud.UpdateGoldCount();
		}
	}
	
	private void ShowGoldScreen()
	{
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate 
		{
			
			// With a manager, GetGold returns to MapHUD. Without one, the tagged GetGold object is
			// shown directly and told to reopen this popup when it closes.
			if(DCUIManager.Instance != null)
			{
				GetGold getGoldUI = DCUIManager.Instance.GetUIComponent("GetGold") as GetGold;
				if(getGoldUI != null)
				{
					getGoldUI.returningUi = "MapHUD";
					AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.HeartRefillScreen;
					DCUIManager.Instance.Show("GetGold");
				}
			}
			else
			{
				GameObject taggedGoldScreen = GameObject.FindGameObjectWithTag("GetGoldTagUI");
				if(taggedGoldScreen != null)
				{
					GetGold getGoldUI = taggedGoldScreen.GetComponent<GetGold>();
					getGoldUI.returningUi = "GetMoreHearts";
					getGoldUI.Show();
					
					this.Hide();
				}
			}
			
			
			this.fromScreen = "MapHUD";
		});
	}
}
