/*
 * JSON-serializable set of highlighted UI entries, with a lookup by UI name. The sample JSON shows
 * the expected shape.
 */
using System;
using UnityEngine;
using JsonFx.Json;

/*
* {"highlights":[
* 	{"uiName":"off_board_left","position":{"x":0,"y":0,"z":0},"scale":{"x":0.5,"y":0.5,"z":0.5},"rotation":{"x":0,"y":90,"z":0}},
* 	{"uiName":"board","position":{"x":0,"y":0,"z":0},"scale":{"x":1,"y":1,"z":1},"rotation":{"x":0,"y":0,"z":0}},
* 	{"uiName":"off_board_right","position":{"x":0,"y":0,"z":0},"scale":{"x":0.5,"y":0.5,"z":0.5},"rotation":{"x":0,"y":-90,"z":0}}]}
* */

[Serializable]
[JsonName("UIHighlights")]
public class UIHighlights
{
	public TutorialUIData[] highlights;
	
	/// <summary>
	/// Does a linear, case-sensitive exact match on uiName. With the sample entries, "board"
	/// returns true and "Board" returns false.
	/// </summary>
	public bool IsUIHighlighted(string uiName)
	{
		foreach(TutorialUIData tutData in highlights)
		{
			if(tutData.uiName == uiName)
				return true;
		}
		return false;
	}
}
