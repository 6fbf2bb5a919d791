/*
 * Shows a looping swipe hint made of an arrow rotated toward the drag and a head that waits at the
 * start, slides to the end and waits there. Trail pieces appear as the head travels, and the trail
 * scrolls on its own separate loop. AnimateDrag kills any earlier tweens first, and Pause, Resume
 * and Stop act on both tweens together.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

public class TutorialDragAnimation : MonoBehaviour 
{
	[SerializeField] Transform arrowParent, arrowHead, trail;
	[SerializeField] GameObject[] trailParts;
	[SerializeField] float trailGap;

	Sequence dragSequence;
	Tweener trailTweener;
	Vector3 trailStartPosition;
	bool trailStartRecorded;

	void AnimateTrail()
	{
		if(!trailStartRecorded)
		{
			trailStartPosition = trail.localPosition;
			trailStartRecorded = true;
		}
		trail.localPosition = trailStartPosition;

		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", new Vector3(0f, +0.75f));
		parms.Ease(EaseType.Linear);
		parms.Loops(-1, LoopType.Restart);
		
		trailTweener = HOTween.To(trail, 0.5f, parms);
	}

	public void AnimateDrag(Vector3 startPoint, Vector3 endPoint)
	{
		StopDragAnimation();

		float y_diff = endPoint.y - startPoint.y;
		float x_diff = endPoint.x - startPoint.x;

		float radians = Mathf.Atan2(y_diff, x_diff);
		float degrees = radians * 180f / Mathf.PI;
		
		// Atan2 measures from +x, so subtracting 90 lines up the arrow's local up axis with the
		// drag; a rightward drag gives -90.
		degrees -= 90f;
		
		Vector3 rotation = arrowParent.localRotation.eulerAngles;
		rotation.z = degrees;
		arrowParent.localRotation = Quaternion.Euler(rotation);
		
		arrowParent.position = startPoint;	
		arrowHead.position = startPoint;

		DisableTrails();

		dragSequence = new Sequence();
		dragSequence.loops = -1;
		dragSequence.loopType = LoopType.Restart;

		TweenParms parms;
		parms = new TweenParms();
		parms.Prop("position", startPoint);
		parms.OnUpdate(DisableTrails);
		// Tweening to where the head already is makes a 1.5 s pause with all trail pieces hidden.
		dragSequence.Append(HOTween.To(arrowHead, 1.5f, parms));

		parms = new TweenParms();
		parms.Prop("position", endPoint);
		parms.OnUpdate(delegate() {
			DisableTrails();
			
			float dx = arrowHead.position.x - startPoint.x;
			float dy = arrowHead.position.y - startPoint.y;
			
			dx *= dx;
			dy *= dy;
			
			float dD = Mathf.Sqrt(dx + dy);
			// Shows one piece per trailGap travelled, less one: 1.0 units with a gap of 0.25
			// lights pieces 0 to 3, capped at trailParts.Length.
			int numOfTrails = Mathf.FloorToInt(dD / trailGap) - 1;
			
			for(int i = 0; numOfTrails >= 0 && i <= numOfTrails && i < trailParts.Length; i++)
				trailParts[i].SetActive(true);
		});
		parms.Ease(EaseType.Linear);
		dragSequence.Append(HOTween.To(arrowHead, 1f, parms));
		// Reuses the end-point parms, so this holds at the end for 1.5 s with the trail still
		// shown.
		dragSequence.Append(HOTween.To(arrowHead, 1.5f, parms));

		dragSequence.Play();

		AnimateTrail();
	}

	void DisableTrails()
	{
		for(int i = 0; i < trailParts.Length; i++)
		trailParts[i].SetActive(false);
	}

	public void PauseAnimation()
	{
		if(trailTweener != null)
			trailTweener.Pause();
		if(dragSequence != null)		
			dragSequence.Pause();
	}

	public void ResumeAnimation()
	{
		// Uses Restart rather than Play, so resuming begins both loops from their start.
		if(trailTweener != null && trailTweener.isPaused)
			trailTweener.Restart();
		if(dragSequence != null && dragSequence.isPaused)
			dragSequence.Restart();
	}

	public void StopDragAnimation()
	{
		if(trailTweener != null)
			trailTweener.Kill();
		if(dragSequence != null)	
			dragSequence.Kill();

		trailTweener = null;
		dragSequence = null;
	}
}
