using System;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

//DC = Diggy Cubes, we're using this to differentiate between another set of scripts 
//that control not enough gold and pearls

//This window shows when the player doesn't have enough pearls to purchase a bubblepedia page.
//It offers the player a chance to instead buy the missing pearls with gold.
public class DCNotEnoughPearls : uGUIScreen
{
	#region Properties
	//UI Members

	[SerializeField] private Text mainText;
	[SerializeField] private Text goldCostText;
	[SerializeField] GameObject viewGameObject;

	int goldCost = 0; //calculated on the screen that opens this window
	bool isInBubblepedia = false; //asking for gold in bubblepedia?
	System.Action<bool> payWithGoldAction = null; //invoked with the result of the purchase
	System.Action cancelAction = null; //activated when window closes
	int missingPearls = 0; //the number of pearls player is missing for bubblepedia item
	string upgradeName = string.Empty; //bubblepedia item

	public int GoldCost
	{
		get{ return goldCost; }
		set
		{
			goldCost = value;
			goldCostText.text = goldCost.ToString ();
		}
	}
	
	public bool IsInBubblepedia
	{
		get{ return isInBubblepedia; }
		set
		{ 
			isInBubblepedia = value; 
		}
	}
	
	public int MissingPearls
	{
		get{ return missingPearls; }
		set
		{
			missingPearls = value;
			mainText.text = "You need " + missingPearls.ToString () + " more pearls! Would you like to buy the missing pearls with gold?";
		}
	}
	#endregion //properties
	
	public void Initialize(int pGoldCost, int pMissingPearls, string pUpgradeName, System.Action<bool> pPayWithGoldAction = null, System.Action pCancelAction = null)
	{
		MissingPearls = pMissingPearls;
		GoldCost = pGoldCost;
		payWithGoldAction = pPayWithGoldAction;
		cancelAction = pCancelAction;
		upgradeName = pUpgradeName;
	}
	
	public void PayWithGold()
	{
		bool somebodyAnimating = uGUIScreenManager.GetInstance().IsSomebodyAnimating();
		if(somebodyAnimating==true)
		{
			return;
		}
		
		if(PlayerProfile.GetInstance().GetGold() >= goldCost)
		{
			DCPurchasingHelper.BuyPubUpgrade(goldCost, upgradeName, isSuccess =>
			{
				if(this.payWithGoldAction != null)
				{
					this.payWithGoldAction(isSuccess);
				}
			});
		}
		else
		{
			uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			getGoldScreen.SetPanelToGold();
			getGoldScreen.SetScreenToOpen("MapHUD");
			uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
		}
		Hide();
	}
	
	public void OnCloseClick()
	{
		bool somebodyAnimating = uGUIScreenManager.GetInstance().IsSomebodyAnimating();
		if(somebodyAnimating==true)
		{
			return;
		}
		
		if(this.cancelAction != null)
		{
			this.cancelAction();
		}
		
		Hide();
	}
	
	protected override void OnBackButtonPressed()
	{
		OnCloseClick();
	}
	
	protected override void Awake()
	{
		base.Awake();
		yOffsetAmount = 600.0f;
	}

	public override void Show ()
	{
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot		= new Vector2( 0.5f, 0.5f );

		base.Show();
	}
	
	public override void EntranceAnimation()
	{
		isAnimating = true;
		
		Vector3 offsetParams = Vector3.zero;
		
		offsetParams.y += yOffsetAmount;
		
		rectTransform.anchoredPosition3D = offsetParams;
		
		TweenParms showParms = new TweenParms();
		showParms.Prop("anchoredPosition3D", screenPosition);
		showParms.Ease( EaseType.EaseOutBack );
		showParms.OnComplete( () =>
		                     {
			OnShowCompleted();
			
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.one;
			rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
			rectTransform.pivot		= new Vector2( 0.5f, 0.5f );
		});
		
		// Setup Tweek
		HOTween.To(rectTransform, showOrHideSpeed, showParms);
	}
	
	protected override void ExitAnimation()
	{
		isAnimating = true;
		
		TweenParms hideParms = new TweenParms();
		Vector3 position = new Vector3(screenPosition.x, screenPosition.y + yOffsetAmount, screenPosition.z);
		
		hideParms.Prop("anchoredPosition3D", position);
		hideParms.Ease( EaseType.EaseInBack );
		hideParms.OnComplete(() =>
		                     {
			OnHideCompleted();
		});
		
		HOTween.To(rectTransform, showOrHideSpeed, hideParms);
	}
}
