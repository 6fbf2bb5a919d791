/*
 * Drives the map HUD strip that shows hearts, gold and pearls, and routes taps on it to the gold
 * and heart purchase screens. OnEnable blocks taps through enableButtons and refreshes the hearts
 * and the gold and pearl strings pushed to UIDataManager, so taps stay ignored until EnableButtons
 * is called. Each tap handler returns early while the map is zooming, while a screen is animating,
 * or when an active tutorial rejects the tap. ShowStatusLayer and HideStatusLayer slide the
 * RectTransform between two positions with HOTween, and each one kills the other's tween first.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
public class DCStatusLayer : MonoBehaviour 
{
    [SerializeField]
    private uMapHearts mapHearts;
    [SerializeField]
    private uHeartTimer heartTimer;
    [SerializeField]
    private Image coinImage;
    [SerializeField]
    private Image pearlImage;
    [SerializeField]
    private Text pearlText;
    [SerializeField]
    private Text goldText;
    [SerializeField]
    private ResourceAnimations resourceAnim;


    #region Status Layer
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private Vector3 showPosition;
    [SerializeField]
    private Vector3 hidePosition;
    private Tweener showTween;
    private Tweener hideTween;
    public Image CoinImage { get { return coinImage; } }
    public Image PearlImage { get { return pearlImage; } }
    public Text PearlText { get { return pearlText; } }
    public Text GoldText { get { return goldText; } }
    public ResourceAnimations ResourceAnim { get { return resourceAnim; } }
    /// <summary>
    /// Starts true, but OnEnable clears it, so after every enable the tap handlers ignore input
    /// until EnableButtons runs.
    /// </summary>
    private bool enableButtons = true;

    public void DisableButtons()
    {
        enableButtons = false;
    }

    public void EnableButtons()
    {
        enableButtons = true;
    }

    void OnEnable()
    {
        DisableButtons();
        Initialize();
    }
    public void Initialize()
    {
        mapHearts.Initialize();
        // The heart timer is given UpdateHearts as its callback, so the heart display refreshes on
        // the timer's updates as well as here.
        heartTimer.ActivateTimerUpdate(UpdateHearts);
        // Values are pushed as strings under the keys "gold" and "PEARLS", which must match the
        // keys the bound labels use, including case.
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
        UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
        UpdateHearts();
    }
    /// <summary>
    /// Shows the gold left after amount gold was spent.
    /// </summary>
    public void OnGoldSpent(int amount)
    {
        // The amount argument is not used; the shown total is re-read from the profile, so it
        // reflects the spend only once the profile has been updated.
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
    }

    public void UpdateHearts()
    {
        mapHearts.RefreshHearts();
    }

    public void OnGoldClick()
    {
        // Here the enableButtons check sits inside this block, so it applies only when an
        // AdventureMapController instance exists.
        if (AdventureMapController.GetInstance() != null)
        {
            if(AdventureMapController.GetInstance().IsZooming == true || !enableButtons)
            {
                return;
            }
        }

        // A tap passes when there is no tutorial system, when no tutorial is running, or when the
        // running tutorial accepts this button; short-circuiting means OnButtonClick is called
        // only during a tutorial.
        if (TutorialSystem.Instance == null || 
           (TutorialSystem.Instance != null && !TutorialSystem.Instance.IsInTutorial) ||
           (TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnGoldClick")))
        {
            if (uGUIScreenManager.GetInstance().IsSomebodyAnimating() == true)
            {
                return;
            }

            uGetGoldScreen screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
            // A GetGold screen already on display is left alone rather than opened again.
            if(screen != null && screen.IsDisplayed == true)
            {
                return;
            }


            DCSoundManager.GetInstance().PlaySfx("Button", true, 0f);

            AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
            AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.GoldScreen, Analytics.ScreenType.MapScreen);
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;

            // The gold panel and the return target "MapHUD" are set only when the screen is
            // already loaded and not opened from inside a level; otherwise AnimationSafeShow opens
            // it without that setup.
            if (screen != null && !screen.IsInGame)
            {
                screen.SetPanelToGold();
                screen.SetScreenToOpen("MapHUD");
            }

            uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
        }
    }

    public void OnGetHeartsClick()
    {
        if ((AdventureMapController.GetInstance() != null && AdventureMapController.GetInstance().IsZooming == true) ||
            !enableButtons)
        {
            return;
        }

        if(TutorialSystem.Instance == null || 
           (TutorialSystem.Instance != null && !TutorialSystem.Instance.IsInTutorial) ||
           (TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnGetHeartsClick")))
        {
            // Hearts can be bought only from the map HUD, and not while any screen is
            // mid-animation.
            if (uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") == false ||
                uGUIScreenManager.GetInstance().IsSomebodyAnimating() == true)
            {
                return;
            }

            // With hearts already full the tap does nothing, not even the button sound.
            if (UserItemHandler.GetInstance().Controller.IsHeartFull() == true)
            {
                return;
            }


            DCSoundManager.GetInstance().PlaySfx("Button", true, 0f);

            AnalyticsManager.GetInstance().GetAnalytics().FirstAction();

            uGUIScreenManager.GetInstance().AnimationSafeShow("GetMoreHearts");
        }
    }

    /// <summary>
    /// Pearls share the gold path, so the same GetGold screen opens on its gold panel.
    /// </summary>
    public void OnPearlsClick() { OnGoldClick(); }

    public void ShowStatusLayer()
    {
        // A show that is still running is left to finish instead of being restarted.
        if (showTween != null && !showTween.isComplete)
        {
            return;
        }

        // Killing a running hide lets the show start from wherever the layer currently is.
        if (hideTween != null)
        {
            hideTween.Kill();
            hideTween = null;
        }

        TweenParms tweenParms = new TweenParms();
        tweenParms.Prop("anchoredPosition3D", showPosition);
        tweenParms.Ease(EaseType.EaseOutBack);
        tweenParms.OnComplete(OnShowComplete);

        // Moves the layer to showPosition over 0.5 seconds; EaseOutBack overshoots slightly before
        // settling.
        showTween = HOTween.To(rectTransform, 0.5f, tweenParms);
    }

    void OnShowComplete()
    {
        // Clearing the reference marks that no show is running, so the next ShowStatusLayer call
        // starts a new tween.
        showTween = null;
    }

    public void HideStatusLayer()
    {
        if (hideTween != null && !hideTween.isComplete)
        {
            return;
        }

        // Killing a running show lets the hide start from the layer's current position.
        if (showTween != null)
        {
            showTween.Kill();
            showTween = null;
        }

        TweenParms tweenParms = new TweenParms();
        tweenParms.Prop("anchoredPosition3D", hidePosition);
        tweenParms.Ease(EaseType.EaseInBack);
        tweenParms.OnComplete(OnHideComplete);

        // EaseInBack pulls back slightly before moving to hidePosition over 0.5 seconds.
        hideTween = HOTween.To(rectTransform, 0.5f, tweenParms);
    }

    void OnHideComplete()
    {
        hideTween = null;
    }
    #endregion
}
