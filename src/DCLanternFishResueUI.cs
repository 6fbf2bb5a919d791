/*
 * The rescue objective of a Rescue level: a fish shut in a lantern below the board, with the
 * counters of the cubes that must be collected to free it. It is the in-game objective grid for
 * those cubes (set up, updated and used as the target of swimming cubes like the HUD grid), plus
 * the fish: each cube that arrives jiggles the lantern, and AnimateFreedom lets the fish swim out
 * before the level ends.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class DCLanternFishResueUI : uInGameObjectiveGrid {

	private const float JIGGLE_SCALE = 1.15f;
	private const float JIGGLE_TIME = 0.15f;
	private const float FREEDOM_TIME = 1.0f;

	[SerializeField] private GameObject fishObject;
	[SerializeField] private Vector3 freedomOffset = new Vector3(0f, 2f, 0f);

	private Vector3 originalScale = Vector3.one;
	private bool isJiggling;

	public GameObject FishObject {
		get {
			return fishObject;
		}
	}

	private void Awake() {
		originalScale = transform.localScale;
	}

	public void AnimateCollectionJiggle() {
		if(isJiggling) {
			return;
		}

		isJiggling = true;
		Sequence jiggle = new Sequence();
		jiggle.Append(HOTween.To(transform, JIGGLE_TIME, new TweenParms().Prop("localScale", originalScale * JIGGLE_SCALE).Ease(EaseType.EaseOutQuad)));
		jiggle.Append(HOTween.To(transform, JIGGLE_TIME, new TweenParms().Prop("localScale", originalScale).Ease(EaseType.EaseInQuad)));
		jiggle.ApplyCallback(CallbackType.OnComplete, delegate {
			isJiggling = false;
		});
		jiggle.Play();
	}

	/// <summary>
	/// The fish swims up out of the lantern, then onFreed runs.
	/// </summary>
	public void AnimateFreedom(Action onFreed) {
		HOTween.To(fishObject.transform, FREEDOM_TIME, new TweenParms()
			.Prop("localPosition", fishObject.transform.localPosition + freedomOffset)
			.Ease(EaseType.EaseInOutCubic)
			.OnComplete(delegate {
				if(onFreed != null) {
					onFreed();
				}
			}));
	}
}
