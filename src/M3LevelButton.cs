/*
 * Level-select button that shows stars, a high-score mark and a locked state.
 */
using UnityEngine;

public class M3LevelButton : M3Button {

	[SerializeField]
	Transform StarGrp = null;
	[SerializeField]
	Transform HighScoreMark = null;

	public void SetStar(int star)
	{
		for(int i=0 ; i<StarGrp.childCount ; i++)
		{
			GameObject child = StarGrp.GetChild(i).gameObject;
			// Child names must parse as integers; e.g. star 2 shows children "1" and "2" and hides
			// "3".
			bool tmpBool = int.Parse(child.name) <= star;
			child.SetActive(tmpBool);
		}
	}

	public void SetThrophy(bool value)
	{
		HighScoreMark.gameObject.SetActive(value);
	}

	public void SetEnable(bool value)
	{
		anim.SetBool("IsLocked" , !value);
		isDisabled = !value;
	}
}
