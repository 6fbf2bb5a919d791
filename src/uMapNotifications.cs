/*
 * The banner of the map HUD that tells the player a structure can now be built: it shows the
 * structure and its pearl cost, slides in, stays displayDuration seconds, slides out and then
 * calls back. A banner already showing is not restarted.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class uMapNotifications : MonoBehaviour {

	[SerializeField] private RectTransform bannerPanel;
	[SerializeField] private Text structureNameText;
	[SerializeField] private Text pearlCostText;
	[SerializeField] private Vector2 shownAnchored;
	[SerializeField] private Vector2 hiddenAnchored;
	[SerializeField] private float displayDuration = 3f;

	private bool isShowing;

	public void Show(DCStructureData structureData, float speed, Action onComplete) {
		if(isShowing) {
			return;
		}

		isShowing = true;
		structureNameText.text = structureData.structureId;
		pearlCostText.text = structureData.pearlCost.ToString();

		bannerPanel.gameObject.SetActive(true);
		bannerPanel.anchoredPosition = hiddenAnchored;

		Sequence banner = new Sequence();
		banner.Append(HOTween.To(bannerPanel, speed, new TweenParms().Prop("anchoredPosition", shownAnchored).Ease(EaseType.EaseOutBack)));
		banner.AppendInterval(displayDuration);
		banner.Append(HOTween.To(bannerPanel, speed, new TweenParms().Prop("anchoredPosition", hiddenAnchored).Ease(EaseType.EaseInBack)));
		banner.ApplyCallback(CallbackType.OnComplete, delegate {
			isShowing = false;
			bannerPanel.gameObject.SetActive(false);
			if(onComplete != null) {
				onComplete();
			}
		});
		banner.Play();
	}
}
