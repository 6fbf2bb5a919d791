/*
 * Runs a prize wheel screen. It shows a free-spin button when a video ad is available and a
 * paid-spin button otherwise. Once started, the wheel turns endlessly until the player stops it,
 * then eases to a randomly chosen slot and grants the prize that slot's name maps to. Show and
 * Initialize pick the starting mode, FreeSpinAction starts the endless spin, and StopAction hands
 * a chosen slot to SpinToIndex, whose completion callback grants the reward, logs analytics and
 * sets the next button layout. Update re-reads the ad cooldown about once per second through a
 * setter that refreshes the timer text and switches to free-spin mode at zero. Hide slides the
 * view away and then opens the screen named in screenToOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Holoville.HOTween;


public class uRouletteScreen : uGUIScreen
{

    #region Roulette Reward stuff

    // this is a temporary system so we don't really have a sophisticated Roulette reward system
    public enum RouletteReward
    {
        /// <summary>
        /// GetRewardFromPrizeIndex maps the prize names FAIL, HEART and PLUS_5 to the first three
        /// values, and any other name to Fail.
        /// </summary>
        Fail = 0,
        Heart = 1,
        PlusFiveMoves = 2,
        Gold = 3
    }
    #endregion

    #region Content to open with here

    /// <summary>
    /// Seconds of summed frame time between cooldown refreshes in Update.
    /// </summary>
    private const float timeSecInterval = 1f;

    #endregion

	#region Puffy
	/// <summary>
	/// AnimatePuffyWakey and AnimatePuffySleepy each show one of the idle and sleep objects and
	/// hide the other, and both hide the transformation object.
	/// </summary>
	[SerializeField] GameObject kingPuffyIdle;
	[SerializeField] GameObject kingPuffyTransformation;
    [SerializeField] GameObject kingPuffySleep;

	/// <summary>
	/// Captured in Awake so the unshrink tweens can grow the characters from zero back to their
	/// editor-set scale.
	/// </summary>
	private Vector3 idleScale;
    private Vector3 sleepScale;
	#endregion
    #region Roulette spinner

    [SerializeField] RectTransform rouletteMainTransform;

    /// <summary>
    /// Parallel to prizeIcons: the name at index i decides the reward for the icon in slot i.
    /// </summary>
    [SerializeField] List<GameObject> prizeIcons;
    [SerializeField] List<string> prizeNames;


    [SerializeField] GameObject freeSpinButton;
    [SerializeField] GameObject paidSpinButton;
    [SerializeField] GameObject rouletteEndPreSpinButton;
    [SerializeField] GameObject stopButton;
    [SerializeField] GameObject rouletteEndButton;

    [SerializeField] GameObject mainView;

    /// <summary>
    /// Endless spin from BeginSpinAnimation; StopAction and both display-mode setters kill it.
    /// </summary>
    Tweener rouletteInfiniSpinTween;

    /// <summary>
    /// Read only by GetIndexOfStoppedIcon; SpinToIndex works out its own per-slot angle as 360
    /// divided by the icon count.
    /// </summary>
    [SerializeField] float anglePerItem = 36f;


    #endregion

	#region Timer/Money stuff
	[SerializeField] GameObject rouletteTimerParent;
	#endregion

	#region Spinner Logic
    /// <summary>
    /// Set by FreeSpinAction or PaidSpinAction and read when a spin lands, to tag the analytics and
    /// the +5 moves event as free or paid.
    /// </summary>
    bool freeSpin = false;

    /// <summary>
    /// True from BeginSpinAnimation until SpinToIndex's completion callback; while it is true, a
    /// zero cooldown only hides the timer instead of switching layouts.
    /// </summary>
    bool isSpinning = false;
    #endregion

	#region Video Ad Timer
	float secSinceLastInterval = 0;

    private float rouletteSecondsCooldown;
    /// <summary>
    /// Setting this formats the value as MM:SS, so 125 becomes "02:05". Because Update assigns it
    /// every second, once the cooldown is at or below zero and no spin runs, the free-spin layout
    /// is reapplied each second.
    /// </summary>
    private float RouletteSecondsCooldown
    {
        get{
            return rouletteSecondsCooldown;
        }
        set
        {
            rouletteSecondsCooldown = value;

            int seconds = (int)(rouletteSecondsCooldown % 60);
            int minutes = (int)(rouletteSecondsCooldown / 60f);
            UIDataManager.Instance.ChangeValue("RouletteCooldown", "" + minutes.ToString("D2") + ":" + seconds.ToString("D2"));

            if (rouletteSecondsCooldown <= 0f)
            {
                if(!isSpinning)
                {
                    SetDisplayFreeSpinMode(false);
                }
                else
                {
					rouletteTimerParent.SetActive(false);	
                }
            }
        }
    }

	#endregion


    /// <summary>
    /// Cleared in Initialize and set only by EndButtonAction.
    /// </summary>
    public bool isRouletteScreenComplete;

    [SerializeField] RectTransform rootRect;

    public GameObject MainView
    {
        get { return mainView; }
    }

    /// <summary>
    /// Set from outside before Show; when true, Initialize starts a free spin immediately instead
    /// of waiting for a button press.
    /// </summary>
    bool isFreeSpin;

	public void SetToFreeSpin()
	{
		isFreeSpin = true;	
	}

	public void UnsetToFreeSpin()
	{
		isFreeSpin = false;
	}

    protected override void Awake()
    {
        base.Awake();

        // Set premise
        Initialize();
		// Read once here, so later grow tweens target the original scale rather than a shrunken
		// one.
		idleScale = kingPuffyIdle.transform.localScale;
        sleepScale = kingPuffySleep.transform.localScale;
    }

    #region uGUIScreen Inherited
    /// <summary>
    /// Forces the root into a centered 25x25 box and reinitializes state, then slides mainView to
    /// its parent's origin over one second.
    /// </summary>
    public override void Show()
    {
        JustShow();
        // Configure stuff here
        rootRect.pivot = rootRect.anchorMax = rootRect.anchorMin = new Vector2(0.5f, 0.5f);
        rootRect.sizeDelta = new Vector2(25f, 25f);

        Initialize();
        mainView.gameObject.SetActive(true);
		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", Vector3.zero); 
		parms.Ease(EaseType.EaseInOutQuad);
		HOTween.To(mainView.transform, 1f, parms);
    }
    /// <summary>
    /// Slides mainView up 15 units. Only when that tween completes does it hide the screen and open
    /// screenToOpen, so callers set screenToOpen before calling this.
    /// </summary>
    public override void Hide()
    {
        TweenParms parms = new TweenParms();
        parms.Prop("localPosition", new Vector3(0, 15f, 0)); 
		parms.Ease(EaseType.EaseInOutQuad);
        parms.OnComplete(()=>{
            mainView.gameObject.SetActive(false);
            JustHide();
            uGUIScreenManager.GetInstance().Show(screenToOpen);
        });
        HOTween.To(mainView.transform, 1f, parms);

    }
    #endregion

    /// <summary>
    /// Refreshes gold and the cooldown, then picks the start state: a forced free spin, free-spin
    /// mode if an ad is available, or otherwise paid mode. Assigning the cooldown can already
    /// switch layouts when it is zero.
    /// </summary>
    private void Initialize()
    {
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
        RouletteSecondsCooldown = PlayerProfile.GetInstance().GetVideoAdCooldownTimeInSeconds();
        isRouletteScreenComplete = false;

		if (isFreeSpin)
		{
			FreeSpinAction();	
		}
		else
		{
			if (PlayerProfile.GetInstance().IsVideoAdAvailable())
			{	
				SetDisplayFreeSpinMode(false);
			}
			else
			{
				SetDisplayToPaidMode(false);
			}
		}
    }

    /// <summary>
    /// A heartIndex other than -1 wins over animateKing, so a won heart flies to the center instead
    /// of the character regrowing. The defaults, used by Initialize and the cooldown setter, simply
    /// show the awake character.
    /// </summary>
    private void SetDisplayFreeSpinMode(bool animateKing = false, int heartIndex = -1)
    {
		rouletteTimerParent.SetActive(false);	

		if (animateKing && heartIndex == -1)
		{
			AnimateKingUnshrink();
		}
        else if(heartIndex != -1)
        {
            AnimatePrizeToCenter(heartIndex);
        }
		else
		{
			AnimatePuffyWakey();
		}

        freeSpinButton.SetActive(true);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(true);
        stopButton.SetActive(false);

        freeRouletteFinished = false;
        
        // Stops any endless spin still running, so re-entering this mode leaves the wheel at rest.
        if (rouletteInfiniSpinTween != null)
        {
            rouletteInfiniSpinTween.Kill();
        }

        // Snaps the icons upright once, since the spin tweens that normally do this are no longer
        // updating.
        KeepIconsFacingUp();
    }
    /// <summary>
    /// Mirrors SetDisplayFreeSpinMode for the case with no ad, but keeps the cooldown timer visible
    /// and uses the sleeping character.
    /// </summary>
    private void SetDisplayToPaidMode(bool animateKing = false, int heartIndex = -1)
    {
		rouletteTimerParent.SetActive(true);	
		if (animateKing && heartIndex == -1)
		{
			AnimateKingUnshrinkSleepy();
		}
        else if(heartIndex != -1)
        {
            AnimatePrizeToCenter(heartIndex);
        }
		else
		{
			AnimatePuffySleepy();
		}

        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(true);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(true);
        stopButton.SetActive(false);

        if (rouletteInfiniSpinTween != null)
        {
            rouletteInfiniSpinTween.Kill();
        }

        KeepIconsFacingUp();
        
    }

	private void AnimatePuffyWakey()
	{
		kingPuffySleep.SetActive(false);
		kingPuffyTransformation.SetActive(false);
		kingPuffyIdle.SetActive(true);
	}

	private void AnimatePuffySleepy()
	{
		kingPuffySleep.SetActive(true);
		kingPuffyTransformation.SetActive(false);
		kingPuffyIdle.SetActive(false);
    }

    /// <summary>
    /// Starts the ad cooldown when the spin begins: the expiry is local now plus
    /// GameConstants.VIDEO_AD_COOLDOWN_SECONDS, which Update reads back from the profile every
    /// second.
    /// </summary>
    public void FreeSpinAction()
    {
        DateTime newExpirationDate = System.DateTime.Now;
        newExpirationDate = newExpirationDate.AddSeconds(GameConstants.VIDEO_AD_COOLDOWN_SECONDS);
        PlayerProfile.GetInstance().SetVideoAdCooldownDate(newExpirationDate);

        freeSpin = true;

        BeginSpinAnimation();

    }
    /// <summary>
    /// With less than 2 gold, it points the GetGold screen back to this screen, sets screenToOpen
    /// and hides, so Hide's completion opens GetGold.
    /// </summary>
    public void PaidSpinAction()
    {
        freeSpin = false;

        if (PlayerProfile.GetInstance().GetGold() < 2)
        {
            uGetGoldScreen screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
            if (screen != null)
            {
                screen.SetPanelToGold();
                screen.FlagInGame();
                screen.SetScreenToOpen("RouletteScreen");
            }
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.RouletteScreen;
            screenToOpen = "GetGold";
            Hide();
            return;
        }
        else
        {
            Debug.LogError("No more code for purchasing roulette!");
        }
    }
	/// <summary>
	/// After the endless spin is killed, the chosen slot is eased to while the stopping layout
	/// hides every button; SpinToIndex's callback then sets the next layout.
	/// </summary>
	public void StopAction()
	{
		rouletteInfiniSpinTween.Kill();
		// Randomize a bit
		int indexToStopAt = GetIndexOfStoppedIcon();
		SpinToIndex(indexToStopAt);
		SetDisplayToCurrentlyStopping();
	}
    /// <summary>
    /// Does nothing while the prize fly-to-center sequence is still playing; otherwise it stops the
    /// looping highlight and beat, and hides with no follow-up screen.
    /// </summary>
    public void EndButtonAction()
    {
        if (prizeSequence != null && prizeSequence.isComplete == false && prizeSequence.hasStarted == true)
        {
            return;
        }


        if (highlightSequence != null)
        {
            highlightSequence.Kill();
        }

        if (beatingSequence != null)
        {
            beatingSequence.Kill();
        }

        isRouletteScreenComplete = true;
        screenToOpen = string.Empty;
        Hide();
    }

    /// <summary>
    /// Adds a random offset of up to two slots either way to the current z angle, wraps it once
    /// into 0 to 360, and floors it by anglePerItem. With 36 degrees per slot, z = 350 and offset
    /// 50 give 400, which wraps to 40, which is slot 1. One wrap suffices because the offset stays
    /// within plus or minus 72.
    /// </summary>
    private int GetIndexOfStoppedIcon()
    {
        float randomAngle = UnityEngine.Random.Range(-anglePerItem * 2f, anglePerItem * 2f); 
        Vector3 localEulerAngles = rouletteMainTransform.localRotation.eulerAngles;
        
        float targetAngle = localEulerAngles.z + randomAngle;
        if( targetAngle >= 360 )
        {
            targetAngle -= 360;
        }
        else if( targetAngle < 0 )
        {
            targetAngle += 360;
        }
        int nearestIndex = Mathf.FloorToInt(targetAngle / anglePerItem);
        
        nearestIndex = Mathf.Clamp(nearestIndex, 0, prizeIcons.Count);
        return nearestIndex;
    }

	/// <summary>
	/// Shrinks whatever is on display, the previous prize copy if one exists or else the idle
	/// character. It then hides the timer, shows only the stop button, and loops one full turn of
	/// the wheel every 1.25 seconds.
	/// </summary>
	private void BeginSpinAnimation()
	{
        if (duplicatePrize == null)
        {
            AnimateKingShrink();
        }
        else
        {
            AnimatePrizeShrink();
        }
		rouletteTimerParent.SetActive(false);
		isSpinning = true;
		SetDisplayToStopMode();

        AnimatePuffyWakey();
        
        // Targeting the current z minus 360 makes each linear loop a full turn toward decreasing
        // z.
        Vector3 targetRotation = rouletteMainTransform.localEulerAngles - new Vector3(0f, 0f, 360f);

        TweenParms spinParams = new TweenParms();
		spinParams.Prop("localEulerAngles", targetRotation); 
        spinParams.Ease(EaseType.Linear);
        spinParams.Loops(-1);
        // The icons ride the rotating wheel, so they are reset upright on every tween step.
        spinParams.OnUpdate(()=>{
            KeepIconsFacingUp();
        });
        rouletteInfiniSpinTween = HOTween.To(rouletteMainTransform, 1.25f, spinParams);
	}

    /// <summary>
    /// Zeroes each icon's world rotation, cancelling the wheel's rotation so the icons stay
    /// upright.
    /// </summary>
    private void KeepIconsFacingUp()
    {
        for (int i = 0; i < prizeIcons.Count; i++)
        {
            prizeIcons[i].transform.eulerAngles = Vector3.zero;
        }
    }

	/// <summary>
	/// The reward is resolved before tweening so the completion callback uses the slot that was
	/// chosen.
	/// </summary>
	private void SpinToIndex(int pIndexToGoTo)
	{
        RouletteReward reward = GetRewardFromPrizeIndex(pIndexToGoTo);
        float anglePerItem = 360f / prizeIcons.Count;

        Vector3 localEulerAngles = rouletteMainTransform.localRotation.eulerAngles;

        // The landing z is minus anglePerItem times the index, and this value is the distance to
        // it. With 10 icons (36 degrees each), index 3 and z = 200, the distance is 308 and the
        // target z is -108.
        float quickestAngleToGoto = localEulerAngles.z - ((-anglePerItem) * pIndexToGoTo);
        localEulerAngles.z -= quickestAngleToGoto;

        TweenParms spinParams = new TweenParms();
		spinParams.Prop("localEulerAngles", localEulerAngles); 
		spinParams.Ease(EaseType.EaseOutCubic);

		spinParams.OnComplete(
			()=>{
                GrantReward(reward);
                // These local strings hide the field of the same name, so the field is read below
                // as this.freeSpin.
                string freeSpin = "NO";
                string paidSpin = "NO";
                string heart = "NO";
                string plus5Moves = "NO";

                if (reward == RouletteReward.Heart)
                {
                    heart = "YES";
                }
                if (reward == RouletteReward.PlusFiveMoves)
                {
                    plus5Moves = "YES";
                }

                if (this.freeSpin == true)
                {
                    freeSpin = "YES";
                }
                else
                {
                    paidSpin = "YES";
                }

                AnalyticsManager.GetInstance().GetAnalytics().Roulette(freeSpin, paidSpin, heart, plus5Moves);

                // PLUS_5 ends the session with a blinking highlight, the prize flying to the
                // center and only the end button shown. Other rewards return to a spin mode,
                // passing the slot index only for a heart.
                if (reward == RouletteReward.PlusFiveMoves)
                {
                    PlayAnimatePrize(pIndexToGoTo);
                    SetDisplayToRouletteEnd();
                }
                else
                {
                    if (PlayerProfile.GetInstance().IsVideoAdAvailable())
                    {   
                        SetDisplayFreeSpinMode(true, reward == RouletteReward.Heart ? pIndexToGoTo : -1);
                    }
                    else
                    {
                        SetDisplayToPaidMode(true, reward == RouletteReward.Heart ? pIndexToGoTo : -1);
                    }
                }
                isSpinning = false;

			});
		spinParams.OnUpdate(()=>{
			KeepIconsFacingUp();
		});

        // Duration scales with distance: 2.75 seconds per full turn, so the 308-degree example
        // takes about 2.35 seconds.
        HOTween.To(rouletteMainTransform, ((quickestAngleToGoto / 360f) * 2.75f), spinParams);
	}

    #region Animation stuff
    /// <summary>
    /// Stops the previous prize's beat if it is mid-play, then shrinks that copy to zero as a new
    /// spin starts.
    /// </summary>
    private void AnimatePrizeShrink()
    {
        if (duplicatePrize == null)
            return;

        if (beatingSequence != null && beatingSequence.hasStarted == true && beatingSequence.isComplete == false)
        {
            beatingSequence.Kill();
        }

        TweenParms parms = new TweenParms();
        parms.Ease(EaseType.EaseInBack);
        parms.Prop("localScale", Vector3.zero);
        HOTween.To(duplicatePrize.transform, 1.25f, parms);
        
    }

	private void AnimateKingShrink()
	{
		TweenParms parms = new TweenParms();
		parms.Ease(EaseType.EaseInBack);
		parms.Prop("localScale", Vector3.zero);
		HOTween.To(kingPuffyIdle.transform, 1.25f, parms);
	}

    /// <summary>
    /// Starts from zero scale so the idle character visibly regrows after AnimateKingShrink.
    /// </summary>
    private void AnimateKingUnshrink()
    {
		kingPuffyIdle.SetActive(true);
		kingPuffyIdle.transform.localScale = Vector3.zero;
        TweenParms parms = new TweenParms();
        parms.Ease(EaseType.EaseOutBack);
        parms.Prop("localScale", idleScale);
        HOTween.To(kingPuffyIdle.transform, 1.25f, parms);
    }
    private void AnimateKingUnshrinkSleepy()
    {
        kingPuffySleep.SetActive(true);
        kingPuffySleep.transform.localScale = Vector3.zero;
        TweenParms parms = new TweenParms();
        parms.Ease(EaseType.EaseOutBack);
        parms.Prop("localScale", sleepScale);
        HOTween.To(kingPuffySleep.transform, 1.25f, parms);
    }

    private void PlayAnimatePrize(int index)
    {
        AnimateBlinkingHighlight();
        AnimatePrizeToCenter(index);
    }

    [SerializeField] Image highlight;
    private GameObject duplicatePrize;

    Sequence prizeSequence;
    Sequence beatingSequence;
    Sequence highlightSequence;

    /// <summary>
    /// Loops without end between alpha 0.5 and 1, taking 0.25 seconds each way; EndButtonAction
    /// kills it.
    /// </summary>
    private void AnimateBlinkingHighlight()
    {
        highlightSequence = new Sequence();
        highlightSequence.loops = -1;

        TweenParms parms = new TweenParms();
        Color prop = highlight.color;
        prop.a = 0.5f;
        parms.Prop("color", prop);
        highlightSequence.Append(HOTween.To(highlight, 0.25f, parms));

        prop.a = 1f;
        // NewProp replaces the color target on the same params for the second half of the blink.
        parms.NewProp("color", prop);
        highlightSequence.Append(HOTween.To(highlight, 0.25f, parms));

        highlightSequence.Play();
    }

    /// <summary>
    /// Keeps a single copy of a won prize by destroying any earlier one. The copy is placed exactly
    /// over the icon, then reparented beside the wheel so it does not spin with it. It grows to 1.5
    /// over 0.5 seconds, moves to the wheel's position over 1 second, and starts beating when the
    /// sequence completes.
    /// </summary>
    private void AnimatePrizeToCenter(int index)
    {
        if (duplicatePrize != null)
        {
            GameObject.Destroy(duplicatePrize);
        }

        // Spawn a duplicate of a prize just below it
        duplicatePrize = GameObject.Instantiate(prizeIcons[index]) as GameObject;

        duplicatePrize.SetActive(true);
        duplicatePrize.name = "DuplicatePrize";
		duplicatePrize.transform.parent = rouletteMainTransform.parent;
        duplicatePrize.transform.position = prizeIcons[index].transform.position;
        duplicatePrize.transform.rotation = prizeIcons[index].transform.rotation;

        prizeSequence = new Sequence();

        // Let this duplicate beat
        prizeSequence.ApplyCallback(CallbackType.OnComplete, ()=>{
            beatingSequence = BCAssetUtils.AnimateBeating(duplicatePrize);
        });

        TweenParms parms = new TweenParms();
        parms.Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f));
        parms.Ease(EaseType.EaseOutBack);
        prizeSequence.Append(HOTween.To(duplicatePrize.transform, 0.5f, parms));

        // NewProp drops the scale target, so this second tween only moves the copy.
        parms.NewProp("position", rouletteMainTransform.position);
        parms.Ease(EaseType.EaseOutQuad);
        prizeSequence.Append(HOTween.To(duplicatePrize.transform, 1f, parms));


        prizeSequence.Play();
    }
    #endregion
    /// <summary>
    /// End state: only the end button remains.
    /// </summary>
    private void SetDisplayToRouletteEnd()
    {
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(false);
		rouletteEndButton.SetActive(true);
        rouletteEndPreSpinButton.SetActive(false);
        stopButton.SetActive(false);
    }

	/// <summary>
	/// Hides every button so nothing can be pressed while the wheel eases to its slot.
	/// </summary>
	private void SetDisplayToCurrentlyStopping()
	{
		freeSpinButton.SetActive(false);
		paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(false);
        stopButton.SetActive(false);
	}
	private void SetDisplayToStopMode()
	{
		freeSpinButton.SetActive(false);
		paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(false);
        stopButton.SetActive(true);

		rouletteTimerParent.SetActive(false);

	}
	/// <summary>
	/// Heart adds one to the profile's hearts and refreshes the pre-roulette screen if it is
	/// loaded. PlusFiveMoves adds moves to the running game scene and reports whether the spin was
	/// free or paid.
	/// </summary>
	private void GrantReward(RouletteReward reward)
	{
		switch(reward)
		{
			case RouletteReward.Fail:
			break;	
			case RouletteReward.Heart:
                PlayerProfile.GetInstance().DebugSetHearts(PlayerProfile.GetInstance().GetHearts() + 1);
                uPreRouletteScreen preRouletteScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("Pre-Roulette Screen") as uPreRouletteScreen;
                if (preRouletteScreen != null)
                {
                    preRouletteScreen.UpdateHeartsDisplay();
                }
			break;
            case RouletteReward.PlusFiveMoves:
                DiggyCubesGameScene.Instance.AddFiveMoves();
                if(freeSpin == true)
                {
                    AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(true, false);
                }
                else
                {
                    AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(false, true);
                }
                break;
			default:
				Debug.LogError("The reward " + reward + " is not yet supported!");
			break;
		}
	}


	int DrawRandomPrizeIndex()
    {
        // The integer overload of Range excludes the upper bound, so the result lies between 0 and
        // Count minus 1.
        int randomIndex = UnityEngine.Random.Range(0, prizeIcons.Count);
        return randomIndex;
    }

	/// <summary>
	/// Names not in the switch are logged and treated as Fail.
	/// </summary>
	private RouletteReward GetRewardFromPrizeIndex(int index)
	{
		string prizeName = prizeNames[index];
        
		switch(prizeName)
		{
			case "FAIL":
			return RouletteReward.Fail;

            case "HEART":
            return RouletteReward.Heart;
			
			case "PLUS_5":
            return RouletteReward.PlusFiveMoves;

			default:
			Debug.LogError("No such \"" + prizeName + "\" prize exists, bitch! You'd better complain this to Morgan!");
			break;
		}

		return RouletteReward.Fail;
	}

    bool freeRouletteFinished = false;
    /// <summary>
    /// Counts seconds by summing frame deltas and re-reads the cooldown once the sum reaches one
    /// second. Resetting to zero drops any overshoot.
    /// </summary>
    void Update()
    {
		secSinceLastInterval += Time.deltaTime;
		if (secSinceLastInterval >= timeSecInterval)
		{
			// It's been a second
			RouletteSecondsCooldown = RouletteSecondsCooldown = PlayerProfile.GetInstance().GetVideoAdCooldownTimeInSeconds();
			secSinceLastInterval = 0;
		}
    }
}
