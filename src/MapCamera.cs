/*
 * Moves the map camera by local position, either with a tween or instantly.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour {

	public void AnimateLocalPosToTargetLocalPosition(Vector3 targetPos, float offsetY = 0, System.Action onCompleteCB = null)
	{
		var newPosition = new Vector3(targetPos.x, targetPos.y, targetPos.z);
		// The offset is applied at once, so the tween starts from the shifted spot.
		this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + offsetY, this.gameObject.transform.localPosition.z);
		var sequence = new Holoville.HOTween.Sequence();
		
		sequence.ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, delegate 
		{
			if(onCompleteCB != null)
				onCompleteCB();
				
		});
		
		var tweenParam = new Holoville.HOTween.TweenParms();
		tweenParam.Prop("localPosition", newPosition);
		tweenParam.Ease(Holoville.HOTween.EaseType.EaseOutCubic);
		// The move starts 0.3 s into the sequence and lasts 1.5 s with cubic ease-out, so the
		// callback fires at about 1.8 s.
		sequence.Insert(0.3f, Holoville.HOTween.HOTween.To(this.gameObject.transform, 1.5f, tweenParam));

		sequence.Play();
	}
	
	public void ForceRepositionCamera(Vector3 targetPos)
	{
		Vector3 currentLocalPosition = this.gameObject.transform.localPosition + Vector3.zero;
		// Only y is taken from the target; x and z stay as they are.
		this.gameObject.transform.localPosition = new Vector3(currentLocalPosition.x, targetPos.y, currentLocalPosition.z);
	}
}
