/*
 * Builds and plays the briefing popup shown before a level. SetupUI stores the level data and a
 * finish callback, then picks a message and an icon from levelObjectiveIcons by the scene's
 * objective type. Show plays the "POPUP_SHOW" sequence, whose completion starts "POPUP_HIDE",
 * whose completion in turn runs the stored callback. SetupUI therefore has to come before Show for
 * the callback to fire.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using JsonFx.Json;

public class IngameBriefingScreen : MonoBehaviour
{
    [SerializeField]
    private UISprite targetIcon;

    [SerializeField]
    private UILabel targetMessage;

    [SerializeField]
    private TweenCreatorBundle tweenBundle;

    [SerializeField]
    private List<string> levelObjectiveIcons;

    private DiggyCubesGameScene.DCLevelData dcLevelData;
    private TweenDelegate.TweenCallback onFinishCallback;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Awake ()
    {

    }

    void OnDestroy()
    {
        dcLevelData = null;
        onFinishCallback = null;
        targetIcon = null;
        targetMessage = null;
        tweenBundle.StopAllSequences();
        tweenBundle = null;
    }

    /// <summary>
    /// An objective type outside these five cases leaves the message and the icon unchanged. The
    /// stored level data is read later only by the score briefing.
    /// </summary>
    public void SetupUI(DiggyCubesGameScene gameScene, TweenDelegate.TweenCallback onFinishCallback)
    {
        this.dcLevelData = gameScene.DCLevelDataProperty;
        this.onFinishCallback = onFinishCallback;

        switch (gameScene.GetLevelObjectiveType)
        {
            case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
                SetupCollectObjectiveBriefing(gameScene);
                break;
            case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
                SetupCollectLitter();
                break;
            case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
                SetupCollectCubeBriefing();
                break;
            case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
                SetupScoreObjectiveBriefing();
                break;
            case DiggyCubesGameScene.LevelObjectiveType.Rescue:
                SetupRescueBriefing();
                break;
        }
    }

    private void SetupRescueBriefing() {
        this.targetMessage.text = "Rescue the fish!";
        int idx = 1;
        // Uses the same icon slot as the collect-cube briefing and the lantern case of the tile
        // briefing.
        this.targetIcon.spriteName = this.levelObjectiveIcons[idx];
    }

    private void SetupCollectObjectiveBriefing(DiggyCubesGameScene gameScene)
    {
        string targetObjectives = string.Empty;
        bool usingLantern = false;

        // Builds a comma-separated list from the goal keys, with underscores turned into spaces.
        // Any key containing "Lantern" switches to the second icon. For example, keys "Red_Gem"
        // and "Lantern" produce "Collect Red Gem, Lantern!".
        foreach(KeyValuePair<string, int> pair in gameScene.DCLevelDataProperty.objectiveTileGoals) {
            targetObjectives += pair.Key.Replace('_', ' ') + ", ";

            if(pair.Key.Contains("Lantern")) {
                usingLantern = true;
            }
        }

        // Strips the trailing ", " left by the last iteration. This needs at least one goal, since
        // an empty string would give Remove a negative index.
        targetObjectives = targetObjectives.Remove(targetObjectives.Length - 2);

        this.targetMessage.text = "Collect " + targetObjectives + "!";

        int idx = 0;

        if(usingLantern) {
            idx = 1;
        }

        this.targetIcon.spriteName = this.levelObjectiveIcons[idx];
    }

    private void SetupCollectLitter() {
        this.targetMessage.text = "Drop all the items!";

        // Litter
        int idx = 3;

        this.targetIcon.spriteName = this.levelObjectiveIcons[idx];
    }

    private void SetupCollectCubeBriefing()
    {
        this.targetMessage.text = "Collect resources!";

        int idx = 1;

        this.targetIcon.spriteName = this.levelObjectiveIcons[idx];
    }

    private void SetupScoreObjectiveBriefing()
    {
        int score = this.dcLevelData.scoreObjective;
        this.targetMessage.text = "Reach a score of " + score + "!";

        // Star
        int idx = 2;
        this.targetIcon.spriteName = this.levelObjectiveIcons[idx];
    }

    public void Show()
    {
        DCSoundManager.GetInstance().PlaySfx("InstructionIn", true, 1.25f);
        this.tweenBundle.GetSequence("POPUP_SHOW")
            .BeginSequence(new TweenDelegate.TweenCallback(this.OnShowComplete));
    }

    /// <summary>
    /// Runs as the completion callback of the show sequence, so the popup hides itself with no
    /// further input.
    /// </summary>
    private void OnShowComplete()
    {
        DCSoundManager.GetInstance().PlaySfx("InstructionOut", true, 1.25f);
        this.tweenBundle.GetSequence("POPUP_HIDE")
            .BeginSequence(new TweenDelegate.TweenCallback(this.TriggerCallback));
    }

    private void TriggerCallback()
    {
        // A null callback, for example when SetupUI was never called, simply ends the chain after
        // the hide animation.
        if(this.onFinishCallback != null) {
            this.onFinishCallback();
        }
    }
}
