/*
 * Fills and shows the level-failed popup. SetupUI caches the scene, level data and stats, sets the
 * level name, and picks either the score view or the objective grid view by objective type. Show
 * starts a coroutine that disables the close and replay buttons, prepares the friends list over
 * two frames, and plays a tween sequence chosen by login state. The buttons are re-enabled when
 * that sequence finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LoseResultUI : MonoBehaviour
{
    [SerializeField]
    private TweenCreatorBundle tweenBundle;

    [SerializeField]
    private UILabel levelName;

    [SerializeField]
    private UILabel messagePrompt;

    [SerializeField]
    private UILabel scoreLabel;

    [SerializeField]
    private GameObject panelScoreObjective;

    [SerializeField]
    private GameObject panelTargetObjective;

    [SerializeField]
    private UILabel targetObjScore;

    [SerializeField]
    private UISprite targetObjScoreYes;

    [SerializeField]
    private UISprite targetObjScoreNo;

    [SerializeField]
    private EndGameObjectiveGridUI endGameGridUI;

    [SerializeField]
    private UIButton buttonClose;

    [SerializeField]
    private UIButton buttonReplay;

    [SerializeField]
    private FriendsListUI friendsListUI;

    private DiggyCubesGameScene.DCLevelData dcLevelData;

    private GameStats gameStats;

    private DiggyCubesGameScene gameScene;

    void OnDestroy()
    {
        friendsListUI.CancelInvoke();
        tweenBundle.StopAllSequences();
        tweenBundle = null;
        scoreLabel = levelName = messagePrompt = targetObjScore = null;
        panelScoreObjective = panelTargetObjective = null;
        targetObjScoreYes = targetObjScoreNo = null;
        endGameGridUI = null;
        buttonClose = buttonReplay = null;
        friendsListUI = null;
        dcLevelData = null;
        gameScene = null;
        gameScene = null;
    }
    
    public bool IsAnimating
    {
        get {
            // Picks the same sequence Show plays, using the same login test, so the two names have
            // to stay in step.
            string animSeqName = PPLSDK.IsLoggedIn ? "POPUP" : "POPUP_SOLO";
            TweenCreator seq = this.tweenBundle.GetSequence(animSeqName);
            return seq.IsPlaying;
        }
    }

    public void SetupUI(DiggyCubesGameScene pGameScene)
    {
        gameScene = pGameScene;
        dcLevelData = pGameScene.DCLevelDataProperty;
        gameStats = pGameScene.DCGameStats;

        levelName.text = LevelDataManager.GetLevelDataById(PlayerProfile.GetInstance().SelectedLevel).name;

        // Reads the fields set just above, so SetupUI has to run before Show.
        DetermineMissedObjectives(pGameScene);
    }

    public void Show()
    {
        StartCoroutine(BeginShowRoutine());
        DCSoundManager.GetInstance().BGMFailed();

        Debug.LogError("Still need this? this.gameScene.UGuiHUD.GachaponView.ToggleEnableEmissionsOfParticles(false);");
    }

    private IEnumerator BeginShowRoutine()
    {
        this.DisableButtons();

        friendsListUI.Initialize();
        // Each yield waits one frame, so initialisation and friend loading run in separate frames
        // before the popup animates.
        yield return 0;

        friendsListUI.LoadUserFriends(PlayerProfile.GetInstance().SelectedLevel);
        yield return 0;

        string animSeqName = PPLSDK.IsLoggedIn ? "POPUP" : "POPUP_SOLO";
        // The buttons stay disabled until the animation completes, so the player cannot close or
        // replay while it plays.
        this.tweenBundle.GetSequence(animSeqName)
            .BeginSequence(
                delegate() {
                    this.EnableButtons();
                }
            );
    }

    private void DisableButtons()
    {
        this.buttonClose.enabled = false;
        this.buttonReplay.enabled = false;
    }

    private void EnableButtons()
    {
        this.buttonClose.enabled = true;
        this.buttonReplay.enabled = true;
    }

    private void DetermineMissedObjectives(DiggyCubesGameScene dcGameScene)
    {
        scoreLabel.text = string.Empty + gameStats.Score;
        panelScoreObjective.SetActive(false);
        panelTargetObjective.SetActive(false);

        // An objective type not listed leaves both panels hidden, with only the score label set
        // above.
        switch(gameScene.GetLevelObjectiveType) {
            case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
                panelScoreObjective.SetActive(true);
                DetermineMissedScoreObjective();
                break;

            case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
            case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
            case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
            case DiggyCubesGameScene.LevelObjectiveType.Rescue:
                panelTargetObjective.SetActive(true);
                endGameGridUI.SetupObjectiveGrid(dcGameScene);
                DetermineScoreOnCollectGoals();
                break;
        }
    }

    private void DetermineScoreOnCollectGoals()
    {
        targetObjScore.text = string.Empty + gameStats.Score;
        targetObjScoreYes.gameObject.SetActive(false);
        targetObjScoreNo.gameObject.SetActive(false);

        // Reaching the objective score exactly counts as met: a score of 500 against an objective
        // of 500 shows the yes sprite.
        if(gameStats.Score >= dcLevelData.scoreObjective) {
            targetObjScoreYes.gameObject.SetActive(true);
        }
        else {
            targetObjScoreNo.gameObject.SetActive(true);
        }
    }

    private void DetermineMissedScoreObjective()
    {
        int actualScore = gameStats.Score;
        int targetScore = dcLevelData.scoreObjective;

        scoreLabel.text = string.Empty + actualScore;
    }
}
