/*
 * Fills a briefing ribbon with the selected level's objective message and objective icons, then
 * slides the ribbon in, holds it and slides it out. Initialize reads the selected level from
 * PlayerProfile and fetches its raw level data. It sets the header text, then InitializeObjectives
 * hides the score text and the target grid and re-enables one of them according to the level's
 * objective type. Each setup method first hides every target image, then fills slots from the
 * front with sprites found by name through GetSprite. Show plays a fixed timeline and runs the
 * caller's callback when the slide-out begins.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Holoville.HOTween;

public class uInGameBriefingRibbon : MonoBehaviour {

	[SerializeField]
	RectTransform rectTransform;

	[SerializeField]
	Vector2 hideOffsetMin;
	[SerializeField]
	Vector2 hideOffsetMax;

	[SerializeField]
	Text objectiveHeader;

	[SerializeField]
	Text scoreObjective;
	[SerializeField]
	GameObject targetGridParent;
	[SerializeField]
	Image [] targetObjectives;

	[SerializeField]
	Sprite[] objectiveImages;

	/// <summary>
	/// Linear search by sprite asset name; returns null when the array is unassigned or nothing
	/// matches, and that null is then assigned to Image.sprite as is.
	/// </summary>
	private Sprite GetSprite(string id) {
		if (objectiveImages != null) {
			foreach (Sprite sprite in objectiveImages) {
				if (sprite.name == id) {
					return sprite;
				}
			}
		}
		return null;
	}

	public void Initialize() {
		int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		RawDCLevelData rawLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(selectedLevel);
		objectiveHeader.text = rawLevelData.levelObjectiveMessage;

		InitializeObjectives(selectedLevel, rawLevelData); 
	}

	private void InitializeObjectives(int selectedLevel, RawDCLevelData rawLevelData) {
		scoreObjective.gameObject.SetActive(false);
		targetGridParent.SetActive(false);

		DiggyCubesGameScene.LevelObjectiveType objectiveType = AdventureMapLoader.GetInstance().DetermineLevelObjectiveType(selectedLevel);
		// Objective types not listed here leave both the score text and the target grid hidden.
		switch(objectiveType) {
		case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
			targetGridParent.SetActive(true);
			SetupCollectibleTarget(rawLevelData);
			break;
		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
		case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			targetGridParent.SetActive(true);
			SetupCollectibleCube(rawLevelData);
			break;
		case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
			scoreObjective.gameObject.SetActive(true);
			// For score levels the bronze threshold is the number displayed as the target.
			scoreObjective.text = rawLevelData.scoreBronze.ToString();
			break;
		case DiggyCubesGameScene.LevelObjectiveType.Rescue:
			targetGridParent.SetActive(true);
			SetupRescueTarget(rawLevelData);
			break;
		}
	}

	private void SetupCollectibleCube(RawDCLevelData rawLevelData) {
		foreach(Image imgObj in targetObjectives) {
			imgObj.gameObject.SetActive(false);
		}

		List<int> cubes = rawLevelData.cubesGoals;

		int cubePosition = 0;
		int counter = 0;

		// cubePosition counts every entry, while counter counts only positive goals, so goals
		// {0,5,0,3} put cube_02 in slot 0 and cube_04 in slot 1. The loop stops once every image
		// slot is filled.
		foreach(int cube in cubes) {
			if (cube > 0) {
				int numberOfCubes = cube;
				Image imgObj = targetObjectives[counter];
				imgObj.gameObject.SetActive(true);
				imgObj.sprite = GetSprite(GetCubeProperName(cubePosition + 1));

				counter++;
				if (counter >= targetObjectives.Length) {
					break;
				}
			}

			cubePosition++;
		}
	}

	private void SetupCollectibleTarget(RawDCLevelData rawLevelData) {
		foreach(Image imgObj in targetObjectives) {
			imgObj.gameObject.SetActive(false);
		}

		DCSerializableStringIntDictionary objectiveGoals = rawLevelData.objectiveGoals;
		List<string> keys = objectiveGoals.Keys;

		int counter = 0;

		// Sprites are looked up directly by the goal key string; with repeated keys IndexOf always
		// finds the first one.
		foreach(string identifier in keys) {
			int index = keys.IndexOf(identifier);
			int value = objectiveGoals.values[index];

			Image imgObj = targetObjectives[counter];
			imgObj.gameObject.SetActive(true);
			imgObj.sprite = GetSprite(identifier);

			counter++;
			if (counter >= targetObjectives.Length) {
				break;
			}
		}
	}

	/// <summary>
	/// Indexes 11 to 13 map to named resource sprites; any other index becomes a two-digit cube
	/// name, e.g. 3 gives "cube_03" and 10 gives "cube_10".
	/// </summary>
	private string GetCubeProperName(int index) {
		switch (index) {
			case 11:
				return "resourcesCoral";
			case 12:
				return "resourcesPearl";
			case 13:
				return "resourcesShell";
			default:
				return "cube_" + index.ToString("00");
		}
	}

	private void SetupRescueTarget(RawDCLevelData rawLevelData) {
		foreach(Image imgObj in targetObjectives) {
			imgObj.gameObject.SetActive(false);
		}

		// The sprite name is the rescue pet id plus a fixed suffix; if no sprite has that name,
		// every slot stays hidden.
		string swimmerSizeDefinition = rawLevelData.petToRescue + "_1_SMALL";
		Sprite petSprite = GetSprite(swimmerSizeDefinition);
		if (petSprite == null) {
			return;
		}

		targetObjectives[0].gameObject.SetActive(true);
		targetObjectives[0].sprite = petSprite;
	}
	
	public void Show(Action callback) {
		DCSoundManager.GetInstance().PlaySfx("InstructionIn", true, 0f);
		// Snapping to the hidden offsets first makes the slide start off screen even if the ribbon
		// was left visible.
		rectTransform.offsetMax = hideOffsetMax;
		rectTransform.offsetMin = hideOffsetMin;

		Sequence sequence = new Sequence();
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMin", Vector2.zero);
		parms.Prop("offsetMax", Vector2.zero);
		parms.Ease(EaseType.EaseOutQuad);
		sequence.Append(HOTween.To(rectTransform, 0.75f, parms));

		TweenParms hideParm = new TweenParms();
		hideParm.Prop("offsetMin", hideOffsetMin);
		hideParm.Prop("offsetMax", hideOffsetMax);
		hideParm.Ease(EaseType.EaseInQuad);
		// The callback fires when the slide-out starts (3.25s), not when the ribbon is fully gone
		// (4.0s).
		hideParm.OnStart(delegate() {
			if (callback != null) {
				callback();
			}
		});
		// Inserted at absolute time 3.25s, while the slide-in ends at 0.75s, so the ribbon rests
		// on screen for 2.5s.
		sequence.Insert(3.25f,HOTween.To(rectTransform, 0.75f, hideParm));
		sequence.Play();
	}
}
