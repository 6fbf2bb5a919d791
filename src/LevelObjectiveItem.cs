/*
 * One goal slot in the briefing grid: it sets an NGUI sprite name as the goal icon and writes the
 * target count as text.
 */
using UnityEngine;

public class LevelObjectiveItem : MonoBehaviour {

	[SerializeField]private UISprite spriteIcon;
	[SerializeField]private UILabel objectiveCount;

	// Use this for initialization
	void Awake ()
	{
		
	}
	
	void OnDestroy()
	{
		this.spriteIcon = null;
		this.objectiveCount = null;
	}
	
	public void ChangeSpriteIcon2D(string newSprite)
	{
		this.spriteIcon.spriteName = newSprite;
	}
	
	public void UpdateCount(int targetCount)
	{
		this.objectiveCount.text = "" + targetCount;
	
		
	}
}
