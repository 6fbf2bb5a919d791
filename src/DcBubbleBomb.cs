/*
 * Runs a bubble's spawn, flight and pop using named sequences from a TweenCreatorBundle, and
 * clears IsPlaying when the last step ends.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCBubbleBomb : MonoBehaviour
{
	#region CONSTANTS AND VARIABLES
	public const string BUBBLE_SPAWN = "BubbleSpawn";
	public const string BUBBLE_JIGGLE = "BubbleJiggle";
	public const string BUBBLE_POP = "BubblePop";
	public const string BUBBLE_POP1 = "BubblePop1";

	[SerializeField]
	private TweenCreatorBundle bundle;

	private bool isPlaying;

	#endregion


	public bool IsPlaying {
		get {
			return isPlaying;
		}
	}

	public void SpawnBubble(Vector3 targetWorldPos, float delay = 0.0f) {
		isPlaying = true;

		APLHOTweenTimer tempTimer = new APLHOTweenTimer();
		// After the delay the spawn animation plays first. Then a 1.2 s move to the target starts
		// while the jiggle plays, and IsPlaying clears when the jiggle ends, not when the move
		// does.
		tempTimer.Start(delay, delegate(){
			Play(BUBBLE_SPAWN, delegate() {
				Sequence seq = new Sequence();
				seq.autoKillOnComplete = true;
				TweenParms prms = new TweenParms();

				DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootBubbles");
				prms.Prop("position", targetWorldPos);
				seq.Append(HOTween.To(transform, 1.2f, prms));

				seq.Play();

				Play(BUBBLE_JIGGLE, delegate() {
					isPlaying = false;					
				});
			});
		});
	}

	public void PopBubble() {
		isPlaying = true;
		Play(BUBBLE_POP, delegate() {					
			Play(BUBBLE_POP1, delegate() {					
				isPlaying = false;
			});
		});
	}

	/// <summary>
	/// Stops every bundle sequence first, so only one plays at a time. With no bundle or an unknown
	/// id the callback is not run, so IsPlaying stays set.
	/// </summary>
	private void Play(string bundleId, TweenDelegate.TweenCallback callback = null) {
		if (bundle == null) {
			return;
		}

		bundle.StopAllSequences();
		TweenCreator tween = bundle.GetSequence(bundleId);

		if (tween != null) {		
			tween.BeginSequence(callback);
		}
	}

	public void Dispose() {
		bundle.StopAllSequences();
		GameObject.Destroy(bundle);
	}
}
