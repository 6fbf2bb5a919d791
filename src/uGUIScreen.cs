using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Holoville.HOTween;

public class uGUIScreen : BaseUIScreenManager.UIScreen {
    [SerializeField]
    protected Vector3 screenPosition;

    [SerializeField]
    protected Vector2 hideOffsetMax;

    [SerializeField]
    protected Vector2 hideOffsetMin;

    [SerializeField]
    protected RectTransform rectTransform;

    protected bool isAnimating;
    protected bool isDisplayed;
    [SerializeField]
    protected float showOrHideSpeed = 0.3f;
    protected float yOffsetAmount = 20.0f;

    protected string screenToOpen = "MapHUD";
    
    [SerializeField] List<Button> uiButtonList = new List<Button>();

    // Property
    public bool IsAnimating { get { return isAnimating; } }

    public bool IsDisplayed { get { return isDisplayed; } }
    
    public void SetScreenToOpen(string toOpen) { screenToOpen = toOpen; }

    protected override void Awake() {
        base.Awake();

        if (uiButtonList != null) {
            foreach (var button in uiButtonList) {
                button.onClick.AddListener(ButtonTapSFX);
            }
        }
    }

    public virtual void EntranceAnimation() {
        isAnimating = true;
        rectTransform.localPosition = new Vector3(screenPosition.x, screenPosition.y + yOffsetAmount, screenPosition.z);

        // Set animation properties
        TweenParms tp = new TweenParms();
        tp.Prop("anchoredPosition3D", screenPosition).Ease(EaseType.EaseOutBack).OnComplete(this.OnShowCompleted);

        HOTween.To(rectTransform, showOrHideSpeed, tp);
    }

    public override void Show() {
        if (isDisplayed) {
            return;
        }
        base.Show();
        OnShowSetup();
        EntranceAnimation();

        DCSoundManager.GetInstance().PlaySfx("SFXScreenPopup", true);
    }

    /// <summary>
    /// Use this function when you need to show the screen WITHOUT affecting any particular transition
    /// </summary>
    public void JustShow() {
        base.Show();
    }
    /// <summary>
    /// Use this function when you need to hide the screen WITHOUT affecting any particular transition
    /// </summary>
    public void JustHide() {
        base.Hide();
    }

    public override void Hide() {
        if (!isDisplayed) {
            return;
        }
        this.ExitAnimation();
    }

    protected virtual void ExitAnimation() {
        isAnimating = true;

        // Set animation properties
        TweenParms tp = new TweenParms();
        Vector3 exitPos = new Vector3(screenPosition.x, screenPosition.y + yOffsetAmount, screenPosition.z);

        tp.Prop("anchoredPosition3D", exitPos).Ease(EaseType.EaseInBack).OnComplete(this.OnHideCompleted);

        HOTween.To(rectTransform, showOrHideSpeed, tp);
    }

    protected virtual void OnShowCompleted() {
        this.isAnimating = false;
        this.isDisplayed = true;
    }

    protected virtual void OnHideCompleted() {
        base.Hide();
        this.isAnimating = false;
        this.isDisplayed = false;
        OnHideWrapUp();
    }

    // Runs when Show starts, before the entrance animation.
    protected virtual void OnShowSetup() {
    }

    // Runs when the exit animation has finished and the screen is hidden.
    protected virtual void OnHideWrapUp() {
    }

    protected virtual void Update() {
        if (isDisplayed && !isAnimating && Input.GetKeyUp(KeyCode.Escape)) {
            OnBackButtonPressed();
        }
    }

    protected virtual void OnBackButtonPressed() {

    }

    // Call this function from buttons action in order to play our sounds
    public void ButtonTapSFX() {
        DCSoundManager.GetInstance().PlaySfx("Button");
    }
}
