/*
 * One objective slot that shows an icon and a count; both setters are virtual so subclasses can
 * change how a slot is drawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class uObjectiveItem : MonoBehaviour 
{
	[SerializeField] Sprite[] 	objectiveImages; // store the images here
 	[SerializeField] Image 		objectiveIcon;
    [SerializeField] Text       objectiveCount;

    void OnDestroy ()
	{
		objectiveIcon 		= null;
		objectiveCount 		= null;
	}
	
	public virtual void ChangeSpriteIcon2D(Sprite newSprite)
	{
		// A null sprite leaves the previous icon in place.
		if (newSprite == null)
		{
			return;
		}

		objectiveIcon.sprite = newSprite;
	}
	
	public virtual void UpdateCount(int targetCount)
    {
        objectiveCount.text = string.Empty + targetCount;
    }
}
