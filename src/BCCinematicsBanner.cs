using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The letterbox banner of map cinematics: it grows open when shown and folds away when hidden,
/// then calls back.
/// </summary>
public class BCCinematicsBanner : MonoBehaviour
{
	public const float ANIMATION_TIME = 0.5f;

	private static readonly Vector3 FOLDED_SCALE = new Vector3(1f, 0f, 1f);

	public void ShowBanner(Action onComplete)
	{
		gameObject.SetActive(true);
		transform.localScale = FOLDED_SCALE;
		HOTween.To(transform, ANIMATION_TIME, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutCubic).OnComplete(delegate() {
			if (onComplete != null)
			{
				onComplete();
			}
		}));
	}

	public void HideBanner(Action onComplete)
	{
		if (!gameObject.activeSelf)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		HOTween.To(transform, ANIMATION_TIME, new TweenParms().Prop("localScale", FOLDED_SCALE).Ease(EaseType.EaseOutCubic).OnComplete(delegate() {
			gameObject.SetActive(false);
			if (onComplete != null)
			{
				onComplete();
			}
		}));
	}
}
