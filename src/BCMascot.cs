using UnityEngine;

/// <summary>
/// A PUB mascot shown by the tutorial (the prefabs under Prefabs/PUBMascots). A mascot that is not
/// the focus of the step is shown greyed.
/// </summary>
public class BCMascot : MonoBehaviour
{
	private static readonly Color UNFOCUSED_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	// faces the mascot its default way again (a negative x scale flips it)
	public void ResetFlip()
	{
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	public void SetFocus(bool isFocus)
	{
		foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
		{
			spriteRenderer.color = isFocus ? Color.white : UNFOCUSED_COLOR;
		}
	}
}
