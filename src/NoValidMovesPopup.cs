/*
 * Shows a notice when no valid moves remain. Show stores the callback and plays POPUP_SHOW. When
 * that finishes, a coroutine waits popupDelay seconds (1 by default) and plays POPUP_HIDE, which
 * invokes the stored callback on completion. A second Show before hiding replaces the stored
 * callback.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class NoValidMovesPopup : MonoBehaviour
{
	[SerializeField] private UILabel			popupLabel;
	[SerializeField] private TweenCreatorBundle	bundle;
	
	[SerializeField] private string				noValidMovesKey = "There are no more valid moves.";
	[SerializeField] private float				popupDelay = 1f;
	
	private TweenDelegate.TweenCallback			popupCallback;
		
	private void Start ()
	{
		popupLabel.text = noValidMovesKey;
	}

	public void Show (TweenDelegate.TweenCallback callback)
	{
		popupCallback = callback;
		
		bundle.GetSequence("POPUP_SHOW").BeginSequence (HidePopup);
	}
	
	private void HidePopup ()
	{
		StartCoroutine(HidePopupCoroutine());
	}
	
	private IEnumerator HidePopupCoroutine ()
	{
		yield return new WaitForSeconds(popupDelay);
		
		bundle.GetSequence("POPUP_HIDE").BeginSequence (popupCallback);
	}
	
	void OnDestroy ()
	{
		popupLabel = null;
		
		bundle.StopAllSequences();
		bundle = null;
		
		popupCallback = null;
	}
}
