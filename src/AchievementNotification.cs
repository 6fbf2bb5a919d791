/*
 * Shows unlocked achievement titles one at a time in a banner that slides in from the right,
 * holds, and slides back out. The static entry points build a single banner from a prefab the
 * first time, queue the title, and start a display loop only if none is running. Each pass of the
 * loop takes one title and starts another pass while titles remain. The coroutine runs on the
 * game-center singleton rather than on the banner, because the banner's GameObject is inactive
 * between showings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine.UI;

public class AchievementNotification : MonoBehaviour {

	private static AchievementNotification sharedInstance;

	[SerializeField] private Text achievementTitleText;
	[SerializeField] private RectTransform rectTransform;

	private static float DEFAULT_SHOW_DURATION = 2f;
	
	private static float DEFAULT_PAUSE_DURATION = 0.5f;

	private static float SHOW_OR_HIDE_SPEED = 0.75f;

	private Queue<string> showingQueue = new Queue<string>();

	private bool hasStartedLoop = false;

	private Coroutine displayCoroutine = null;

    public static void NotifyAchievementUnlocked(string localID)
    {
        // Unknown local IDs are dropped without a notification.
        if (IxrarexGameCenter.Instance.IsLocalAchievementExisting(localID))
        {
            LocalAchievement localAchievement = IxrarexGameCenter.Instance.FindAchievementByLocalId(localID);
            NotifyAchievementUnlocked(localAchievement);
        }
    }

	public static void NotifyAchievementUnlocked(LocalAchievement localAchievement)
	{
		if (sharedInstance == null)
		{
			var prefab = Resources.Load("uGUI_UI/AchievementNotification");

			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			go.transform.SetParent(ViewHandler.Instance.GetUIRoot(), false);

			sharedInstance = go.GetComponent<AchievementNotification>();

			// Starts inactive; ShowFromRight activates it when a title is displayed.
			go.SetActive(false);
		}

		sharedInstance.ProcessAchievementNotification(localAchievement);
	}

	public static void ForceStopNotification()
	{
		if (sharedInstance != null)
		{
			sharedInstance.Hide();
			// Stopping the coroutine ends the loop at once, with no further pass. Titles left in
			// the queue stay there until the next notification restarts the loop.
			if (sharedInstance.displayCoroutine != null)
			{
				IxrarexGameCenter.Instance.StopCoroutine(sharedInstance.displayCoroutine);
				sharedInstance.displayCoroutine = null;
			}
			sharedInstance.hasStartedLoop = false;
		}
	}

	private void ProcessAchievementNotification(LocalAchievement localAchievement)
	{
		showingQueue.Enqueue(localAchievement.GetAchievementDescription().title);

		if (!hasStartedLoop)
		{
			displayCoroutine = IxrarexGameCenter.Instance.StartCoroutine (DisplayForSeconds ());
			hasStartedLoop = true;
		}
	}

	private IEnumerator DisplayForSeconds()
	{
		Show ();

		achievementTitleText.text = showingQueue.Dequeue();

		// Waits 0.75 s for the slide-in plus 2 s on screen, then 0.75 s for the slide-out plus a
		// 0.5 s gap, so each title takes 4 s.
		yield return new WaitForSeconds (SHOW_OR_HIDE_SPEED + DEFAULT_SHOW_DURATION);

		Hide ();

		yield return new WaitForSeconds (SHOW_OR_HIDE_SPEED + DEFAULT_PAUSE_DURATION);

		if (showingQueue.Count > 0 && hasStartedLoop)
		{
			displayCoroutine = IxrarexGameCenter.Instance.StartCoroutine(DisplayForSeconds());
		}
		else
		{
			hasStartedLoop = false;
			displayCoroutine = null;
		}
	}

	public void OnClicked()
	{
		ViewHandler.Instance.Show ("AchievementsScreen", false);
	}

	private void Show()
	{
		ShowFromRight ();
	}

	private void Hide()
	{
		HideToRight ();
	}

	private void ShowFromRight() {
		gameObject.SetActive (true);

		rectTransform.anchoredPosition3D = new Vector3(1000, 0, 0);
		rectTransform.localScale = Vector3.one;
		
		var tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", Vector3.zero);
		tweenParams.Ease(EaseType.EaseInCubic);

		HOTween.To(rectTransform, SHOW_OR_HIDE_SPEED, tweenParams);
	}

	private void HideToRight() {

		Vector3 newPosition = new Vector3(1000, 0, 0);
		rectTransform.anchoredPosition3D = Vector3.zero;

		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", newPosition);
		tweenParams.Ease(EaseType.EaseInCubic);
		// The banner is deactivated only once it is fully off to the right.
		tweenParams.OnComplete(() => 
		{
			gameObject.SetActive (false);
		});

		HOTween.To(rectTransform, SHOW_OR_HIDE_SPEED, tweenParams);

	}

	private void OnDestroy()
	{
		// The coroutine lives on another object, so it must be stopped here or it keeps running
		// after this banner is destroyed.
		if (displayCoroutine != null)
		{
			IxrarexGameCenter.Instance.StopCoroutine(displayCoroutine);
			displayCoroutine = null;
		}
	}

}
