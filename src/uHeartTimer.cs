using System;
using UnityEngine;
using UnityEngine.UI;

public class uHeartTimer : MonoBehaviour 
{
	// UI VARIABLES
	[SerializeField] Text timerLabel;

	// HANDLERS
	Action heartRefilledCallback;

	// FLAG VARIABLES
	bool willUpdateHeartsTimer = false;

	// TIMING VARIABLES
	int prevSecs = 0;
	float sec    = 0f;

	public bool IsTimerActive { get { return willUpdateHeartsTimer; } }

	// EVENT FUNCTIONS
	void Awake()
	{

	}

	void OnDestroy ()
	{
		heartRefilledCallback = null;
		
		DisableTimerUpdate();
		timerLabel = null;
	}

	// UPDATE LOOP
	void Update ()
	{
		// check if seconds has already passed
		sec = sec + Time.deltaTime;
		if (sec < 1f) {return;}
		sec = 0f;

		// update the ui timer if flag is true
		if(willUpdateHeartsTimer)
            {UpdateHearts();}
	}

	// set a flag that heart & timer will update the UI with hearts & timer
	public void ActivateTimerUpdate(Action refillCompleteCallback = null)
	{
		// check if the player is full: 
		// full = no need to update timer & prevent update
		// update the label then return
		bool isFull = PlayerProfile.GetInstance().IsHeartsFull();

        // set the optional callback
		heartRefilledCallback = refillCompleteCallback;

		// stop the process if heart is full on 1st check. no need to update anymore
		// just set the label to full then exit early
		if(isFull) 
		{
			// update the text label to full if heart is full
			timerLabel.text         = "FULL";
			willUpdateHeartsTimer   = false;
			return;
		}

		willUpdateHeartsTimer = true;
	
		// default prev secs when activating so it will force an update for secs
		prevSecs = -1;
		UpdateHearts();
	}

	// set flag to stop updating hearts and timer to UI
	public void DisableTimerUpdate()
	{
		heartRefilledCallback = null;
		willUpdateHeartsTimer = false;
	}

	void UpdateHearts()
	{
        bool _standAlone = DiggyCubesGameScene.Instance != null ? DiggyCubesGameScene.Instance.StandAlone : false;
        if (!_standAlone)
        {
            // check the timer
            TimeSpan timeSpan = UserItemHandler.GetInstance().Controller.GetTimeToNextHeartFulfilment();

            // check if secs has already passed
            // the check here when current sec & timeSpan is zero is that at this point the secs isn't really updated yet
            // so ignored the check if current sec is zero
            if (prevSecs == timeSpan.Seconds && timeSpan != TimeSpan.Zero)
            {
                return;
            }
            prevSecs = timeSpan.Seconds;

            // update the timer live on UI
            UpdateTimerText(timeSpan);

            // check if there is call back, call it. this will update the hearts
            if (heartRefilledCallback != null)
                heartRefilledCallback();

            // check if full
            if (UserItemHandler.GetInstance().Controller.IsHeartFull())
            {
                willUpdateHeartsTimer = false;

                // update the text label to full if heart is full
                timerLabel.text = "FULL";
            }
        }
	}

	void UpdateTimerText(TimeSpan timeSpan)
	{
		timerLabel.text = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
	}
	public void UpdateTimerTextToFull()
	{
		// update the text label to full if heart is full
		timerLabel.text = "FULL";
	}
}
