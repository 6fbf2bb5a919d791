/*
 * The score that pops up where a piece was collected. The HUD sets the text, activates the object
 * and calls Animate: the label rises by riseDistance while it fades out, then the object turns
 * itself off. CollectionScoreVfxManager treats an active object as still in use.
 */
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class CollectionScoreVfx : MonoBehaviour {

	[SerializeField] private Text label;
	[SerializeField] private float riseDistance = 40f;
	[SerializeField] private float duration = 0.8f;

	public void SetLabel(string text) {
		label.text = text;
	}

	public void Animate() {
		Color color = label.color;
		color.a = 1f;
		label.color = color;

		Vector3 endPosition = transform.localPosition;
		endPosition.y += riseDistance;

		HOTween.To(transform, duration, new TweenParms()
			.Prop("localPosition", endPosition)
			.Ease(EaseType.EaseOutQuad)
			.OnComplete(OnAnimationComplete));

		color.a = 0f;
		HOTween.To(label, duration, new TweenParms()
			.Prop("color", color)
			.Ease(EaseType.EaseInQuad));
	}

	private void OnAnimationComplete() {
		gameObject.SetActive(false);
	}
}
