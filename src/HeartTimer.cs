/*
 * Counts down to the next heart in a label while active. It polls the time every frame in Update
 * but redraws only when the seconds value changes. Every redraw calls the optional callback, and
 * once hearts are full the timer switches itself off and shows FULL.
 */
using UnityEngine;

public class HeartTimer : MonoBehaviour {

	[SerializeField]private UILabel timerLabel;

	private System.Action heartRefilledCallback;

	private bool willUpdateHeartsTimer;
	private int prevSecs;
	
	// Use this for initialization
	void Awake ()
	{
		
	}
	
	public bool IsTimerActive
	{
		get
		{
			return this.willUpdateHeartsTimer;
		}
	}
	
	void OnDestroy ()
	{
		this.heartRefilledCallback = null;
		this.DisableTimerUpdate();
		this.timerLabel = null;
	}
	
	//Use update because it is a monobehaviour. (Easiest way to update in every iteration of game loop)
	void Update ()
	{
		if(this.willUpdateHeartsTimer)
		{
			this.UpdateHearts();
		}
	}
	
	public void ActivateTimerUpdate(System.Action refillCompleteCallback = null)
	{
		
		bool heartsFull = UserItemHandler.GetInstance().Controller.IsHeartFull();
		this.heartRefilledCallback = refillCompleteCallback;
		
		if(heartsFull)
		{
			timerLabel.text = "FULL";
			this.willUpdateHeartsTimer = false;
			
			return;
		}
		
		this.willUpdateHeartsTimer = true;
		// -1 never equals a seconds value, so the next UpdateHearts always redraws.
		this.prevSecs = -1;
		this.UpdateHearts();
	}
	
	public void DisableTimerUpdate()
	{
		this.heartRefilledCallback = null;
		this.willUpdateHeartsTimer = false;
	}
	
	private void UpdateHearts()
	{
		System.TimeSpan ts = UserItemHandler.GetInstance().Controller.GetTimeToNextHeartFulfilment();
		
		// Skips frames within the same second. A zero span always passes, so a finished countdown
		// still reaches the full check.
		if(this.prevSecs == ts.Seconds && ts != System.TimeSpan.Zero)
		{
			return;
		}
		
		this.prevSecs = ts.Seconds;
		this.UpdateTimerText(ts);
		
		if(this.heartRefilledCallback != null)
		{
			this.heartRefilledCallback();
		}
		
		if(UserItemHandler.GetInstance().Controller.IsHeartFull())
		{
			this.willUpdateHeartsTimer = false;
			timerLabel.text = "FULL";
		}
	}
	
	private void UpdateTimerText(System.TimeSpan timeSpan)
	{
		// Shows only the Minutes and Seconds components; for example, 2 min 7 s gives 02:07.
		timerLabel.text = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
	}
	
	public void UpdateTimerTextToFull()
	{
		timerLabel.text = "FULL";
	}
}
