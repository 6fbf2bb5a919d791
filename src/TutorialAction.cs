/*
 * JSON-serializable description of one tutorial step. It combines optional sub-objects
 * (highlights, animation, two mascots, message, drag, map limits, camera pan, method trigger and
 * tap button) with display flags and target names.
 */
using System;
using UnityEngine;
using JsonFx.Json;


[Serializable]
[JsonName("TutorialAction")]
public class TutorialAction
{
	public BoardHighlights boardHighlights;
	public UIHighlights uiHighlights;
	public TutorialAnimationData animationClip;
	public MascotData mascot;
	public MascotData mascot2;
	public TutorialMessage message;
	public DragAnimation dragAnimation;
	public TutorialMapDisable mapDisable;
	public PanCamera panCamera;
	public TriggerMethod triggerMethod;
	public TapButtonData tapButton;
	
	public bool enableDim;
	public bool enterPauseBoard;
	public bool throbObjectives;
	public bool highlightObjectives;
	public bool showCinematicsBanner;
	public bool hideCinematicsBanner;
	
	public string editorName = string.Empty;
	public string throbTarget = string.Empty;
	public string highlightTargetName = string.Empty;
	
	/// <summary>
	/// Unless the data sets them, closing defaults to any input and the timeout to 0.5.
	/// </summary>
	public ActionClose actionClose = ActionClose.ANY_INPUT;
	public float actionCloseTimeout = 0.5f;
}
