/*
 * An objective slot that carries a string id. It copies its icon onto a ghost image and plays a
 * sound on every count change after the first. GhostEffect shows the ghost image, grows it to 1.5
 * times its size while fading it out over one second, then hides it.
 */
using UnityEngine;
using Holoville.HOTween;

public class uInGameObjectiveItem : uObjectiveItem {
	#region fields
	[SerializeField]
	protected UnityEngine.UI.Image ghostIcon;

	[SerializeField]
	private string objectiveId;

	/// <summary>
	/// Lets the first UpdateCount, which sets the starting count during grid setup, pass without a
	/// sound.
	/// </summary>
	private bool isInitialized = false;
	#endregion

	#region properties
	public string ObjectiveID
	{
		get
		{
			return objectiveId;
		}
	}
	#endregion

	#region methods

	public void SetObjectiveId(string id)
	{
		objectiveId = id;
	}

	public bool isObjective(string id) {
		return (objectiveId == id);
	}

	public override void ChangeSpriteIcon2D(Sprite newSprite)
	{
		// The ghost sprite changes only when a sprite is given and a ghost image exists; the base
		// icon update always runs.
		if (newSprite != null && ghostIcon != null) {
			ghostIcon.sprite = newSprite;
		}
		base.ChangeSpriteIcon2D(newSprite);
	}


	#region animations
	public void GhostEffect()
	{
		if (ghostIcon == null) { 
			return; 
		}
		ghostIcon.gameObject.SetActive(true);

		Vector3 newScale = new Vector3(1.5f, 1.5f, 1.5f);
		// The colour is reset to opaque white before each fade so repeated ghosts start visible.
		ghostIcon.color = Color.white;
		HOTween.To(ghostIcon.transform, 1f, new TweenParms().Prop("localScale", newScale));
		HOTween.To(ghostIcon, 1f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(
			() => {
				ghostIcon.gameObject.SetActive(false);
			}
		));
	}

	#endregion

	#endregion

    public override void UpdateCount(int targetCount)
    {
		if (isInitialized)
		{
			DCSoundManager.GetInstance().PlaySfx("ObjectiveCount", true, 0f);
		}
		else
		{
			isInitialized = true;
		}

        base.UpdateCount(targetCount);
    }

}
