/*
 * Launches a spike from this object to a world target after a delay, with a rocket particle trail.
 * The spike is then hidden and returned to its parent's origin.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;

public class DCSpikeBomb : MonoBehaviour
{
	#region CONSTANTS AND VARIABLES
	[SerializeField]
	private UI2DSprite spr;

	[SerializeField]
	private ParticleSystem bubbleRocket;

	private Sequence sequence;

	private bool isPlaying;

	#endregion

	public bool IsPlaying {
		get {
			return isPlaying;
		}
	}

	public void TargetBlocker(Vector3 target, float delay) {
		isPlaying = true;
		spr.enabled = true; 

		APLHOTweenTimer tempTimer = new APLHOTweenTimer();
		tempTimer.Start(delay, delegate() {
			FireSpike(target);
		});
	}

	private void FireSpike(Vector3 target) {
		// The angle of the vector from the target to the spike, plus 90 degrees, turns the local
		// up axis toward the target. A target straight below gives 90 + 90 = 180.
		float rotX = transform.position.x - target.x ;
		float rotY = transform.position.y - target.y ;
		float c = Mathf.Atan2 ( rotY , rotX ) *180/Mathf.PI;
		transform.localRotation = Quaternion.Euler(new Vector3(0,0,c + 90));

		bubbleRocket.Play ();

		sequence = new Sequence();
		sequence.autoKillOnComplete = true;
		TweenParms prms = new TweenParms();
		DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes");
		prms.Prop("position", target).Ease(EaseType.EaseInQuint);
		prms.OnComplete(delegate() {
			bubbleRocket.Stop ();
			spr.enabled = false;
			// The flight is in world space but this reset is local, so the spike returns to its
			// parent's origin for the next launch.
			transform.localPosition = Vector3.zero;

			isPlaying = false;
		});
		sequence.Append(HOTween.To(transform, .75f, prms));

		sequence.Play();
	}

	/// <summary>
	/// Finishes and kills its own sequence and any other tweens on this transform, then stops and
	/// destroys the particle object.
	/// </summary>
	public void Dispose() {
		if (sequence != null) {
			sequence.Complete();
			sequence.Kill();
			sequence = null;
		}

		if (transform != null) {
			List<Tweener> tweenList = HOTween.GetTweenersByTarget(transform, true);
			if (tweenList != null) {
				foreach (Tweener tween in tweenList) {
					tween.Complete();
					tween.Kill();
				}
			}
		}

		bubbleRocket.Stop();
		Destroy(bubbleRocket.gameObject);
	}
}
