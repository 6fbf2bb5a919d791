/*
 * Drives the moves counter on the in-game HUD. It shows the current move count and plays a
 * growing, fading copy of the label when a move is spent. It can hide the label behind a warning
 * effect whose strength follows the moves left. It also shoots particle projectiles toward a world
 * position, taking them from a pool in rotation: the head of the list is fired and moved to the
 * tail. HOTween runs all the timed animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class uInGameMoves : MonoBehaviour {
	#region fields
	[SerializeField]
	private List<ParticleSystem> movesCompensationProjectiles;

	[SerializeField]
	private int warningTreshold = 5;

	[SerializeField]
	private UnityEngine.UI.Text labelMoves;
	[SerializeField]
	private UnityEngine.UI.Text droppedMove;

	[SerializeField]
	private RectTransform droppedRect;

	[SerializeField]
	private WarningEffect warningText;

	[SerializeField]
	private Animation moveDeduction;

	private Tweener fewMovesLeftTweener;
	#endregion

	#region properties
	public UnityEngine.UI.Text LabelMoves
	{
		get
		{
			return labelMoves;
		}
	}
	#endregion

	#region methods
	private void Awake()
	{
		droppedMove.gameObject.SetActive(false);
		warningText.StopWarning();
	}

	private void OnDestroy()
	{
		movesCompensationProjectiles.ForEach(
			(ParticleSystem p) => {
				p.Stop();
			}
			);
		movesCompensationProjectiles.Clear();
		movesCompensationProjectiles = null;
	}

	/// <summary>
	/// Reset position, scale and colour on every call so each animation starts from the same state,
	/// even if an earlier one is still running.
	/// </summary>
	public void AnimateDroppedMove() {
		droppedMove.gameObject.SetActive(true);

		Vector3 newScale = new Vector3(1.5f, 1.5f, 1.5f);
		// The overlay copies the label text as it is now, so call this before the label shows the
		// new count.
		droppedMove.text = labelMoves.text;
		droppedRect.localPosition = Vector3.zero;
		droppedRect.localScale = Vector3.one;
		droppedMove.color = Color.white;
		HOTween.To(droppedRect, 1f, new TweenParms().Prop("localScale", newScale));
		HOTween.To(droppedMove, 1f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(
			() => {
				droppedMove.gameObject.SetActive(false);
			}
		));

		moveDeduction.Play();
	}

	public void PlayBlinkingMoves(int movesLeft)
	{
		Color newColor = labelMoves.color;
		newColor.a = 0f;
		labelMoves.color = newColor;

		// Both operands are made float so the ratio is not cut to zero by integer division: 2
		// moves with a threshold of 5 gives 0.4.
		warningText.WarnEffect(movesLeft * 1f / (warningTreshold * 1f));
	}

	public void StopBlinkingMoves()
	{
		Color newColor = labelMoves.color;
		newColor.a = 1f;
		labelMoves.color = newColor;
		warningText.StopWarning();
	}

	/// <summary>
	/// The callback runs on every path. It runs at once when the head projectile is already being
	/// tweened or the tweener lookup throws, and otherwise when the flight tween completes. The
	/// list must not be empty.
	/// </summary>
	public void ShootMovesProjectile(Vector3 endPosition, 
		float shootTime = 1f, 
		Action callback = null)
	{
		ParticleSystem projectile = movesCompensationProjectiles[0];
		try {
			List<Tweener> tweens = HOTween.GetTweenersByTarget(projectile.transform, true);
			if (tweens.Count > 0) {
				// ALREADY ANIMATING
				if (callback != null) {
					callback();
				}
				return;
			}
		} catch (Exception e) {
			if (callback != null) {
				callback();
			}
			return;
		}

		// The projectile restarts from the centre of its parent, and emission is turned on for it
		// and for every child system so the whole effect shows.
		projectile.transform.localPosition = Vector3.zero;
		if (!projectile.isPlaying) {
			projectile.Play();
		}
		projectile.enableEmission = true;

		ParticleSystem [] composites = projectile.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem child in composites) {
			child.enableEmission = true;
		}

		// Move the fired projectile to the tail so the next call takes a different pool entry when
		// more than one exists.
		movesCompensationProjectiles.RemoveAt(0);
		movesCompensationProjectiles.Add(projectile);

        // The tween sets world position rather than local position and eases in quadratically; the
        // shot sound plays when the tween starts.
        HOTween.To(projectile.transform, shootTime, new TweenParms()
            .Prop("position", endPosition)
            .Ease(EaseType.EaseInQuad)
			.OnStart(() => {
				DCSoundManager.GetInstance().PlaySfx("BubbleShot", false, 0f);
			})
            .OnComplete(() => {
                if (callback != null) {
                    callback();
                }
            })
            );
	}
	#endregion

}
