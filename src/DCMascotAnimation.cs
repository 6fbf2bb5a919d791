using UnityEngine;

/// <summary>
/// The tutorial mascot's animations: diving away and flipping into view.
/// </summary>
public class DCMascotAnimation : MonoBehaviour
{
	[SerializeField]
	private Animation mascotAnimation;
	[SerializeField]
	private string diveClip = "Dive";
	[SerializeField]
	private string flipClip = "Flip";

	public void PlayDive()
	{
		mascotAnimation.Play(diveClip);
	}

	public void PlayFlip()
	{
		mascotAnimation.Play(flipClip);
	}
}
