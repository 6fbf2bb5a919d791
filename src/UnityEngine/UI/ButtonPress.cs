/*
 * Button variant that fires onClick when the left pointer button is released instead of on the
 * usual click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ButtonPress : Button
	{
		/// <summary>
		/// Empty override, so the click event does not raise onClick a second time.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData) { }
		public override void OnPointerUp(PointerEventData eventData)
		{
			if(eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
				onClick.Invoke();
		}
	}
}
