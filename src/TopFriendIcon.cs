/*
 * Shows a friend's profile picture and builds HOTween moves for it. Awake records the starting
 * local position so that CreateAnimationToOriginal can return the icon there. Each Create method
 * returns a new sequence holding one half-second ease-out-cubic move to a fixed local position.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class TopFriendIcon : MonoBehaviour
{
	[SerializeField]
	private RawImage profilePic;

	[SerializeField]
	private GameObject viewGameObject; //this is a game object whose children are disabled/enabled

	public string socialId;
	private Vector3 origPosition;

	public RawImage ProfilePic{ get { return profilePic; } }

	private void Awake()
	{
		// Vector3 is a struct, so this keeps a copy that later moves of the transform do not
		// change.
		origPosition = transform.localPosition + Vector3.zero;
	}

	public void UpdatePicture(Texture pTexture)
	{
		profilePic.texture = pTexture;
	}

	public void Show()
	{
		viewGameObject.gameObject.SetActive(true);
	}

	public void Hide()
	{
		viewGameObject.SetActive(false);
	}

	public bool IsVisible()
	{
		// This reads the picture's own active flag, not viewGameObject's, which Show and Hide
		// toggle.
		return profilePic.gameObject.activeSelf;
	}

	public Sequence CreateAnimationToSide()
	{
		Sequence sequence = new Sequence();

		TweenParms moveToSide = new TweenParms();
		// The target is an absolute local position, not an offset from where the icon is now.
		moveToSide.Prop("localPosition", new Vector3(120, 0, 0));
		moveToSide.Ease(EaseType.EaseOutCubic);
		sequence.Append(HOTween.To(transform, .5f, moveToSide));

		return sequence;
	}

	public Sequence CreateAnimationToBottom()
	{
		Sequence sequence = new Sequence();

		TweenParms moveToSide = new TweenParms();
		moveToSide.Prop("localPosition", new Vector3(0, -120, 0));
		moveToSide.Ease(EaseType.EaseOutCubic);
		sequence.Append(HOTween.To(transform, .5f, moveToSide));

		return sequence;
	}

	public Sequence CreateAnimationToOriginal()
	{
		Sequence sequence = new Sequence();

		TweenParms moveToSide = new TweenParms();
		moveToSide.Prop("localPosition", origPosition);
		moveToSide.Ease(EaseType.EaseOutCubic);
		sequence.Append(HOTween.To(transform, .5f, moveToSide));

		return sequence;
	}
}
