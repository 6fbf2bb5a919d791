using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class DCPreRouletteScreen : MonoBehaviour {
    [SerializeField]
    DiggyCubesGameScene gameScene;
    // The whole screen
    [SerializeField]
    GameObject mainView;
    // The screen without the minimized roullete screen
    [SerializeField]
    GameObject bodyView;
    // The minimized roulette
    [SerializeField]
    GameObject miniRoulette;
    // Heart timer display 
    [SerializeField]
    private HeartTimer heartTimer;
    // The heart icons display
    [SerializeField]
    List<GameObject> heartIcons;
    // The objectives to show the player's achievements
    [SerializeField]
    EndGameObjectiveGridUI objectiveGrid;
    [SerializeField]
    UILabel scoreLabel;
    // Flag to check if the pre-roulette screen is active
    private bool isInRouletteScreen = false;

    // The awake
    void Awake() {
        HideAndClose();
        scoreLabel.gameObject.SetActive(false);
        objectiveGrid.Grid.SetActive(false);
    }

    /*------- Callback Start -------*/
    public void CloseButtonAction() {
        HideAndClose();
    }
    public void CheckButtonAction() {
        HideAndClose();
    }
    public void PlusGoldButtonAction() {
        AnalyticsManager.GetInstance().GetAnalytics().lastScreenType =
            Analytics.ScreenType.NoMoreMovesScreen;
        DCUIManager.Instance.Show("GetGold");
    }
    public void PlusHeatButtonAction() {
            DCUIManager.Instance.Show("GetMoreHearts");
    }
    public void PlusFiveMovesButtonActioin() {
        // Check gold to make sure they have enough gold
        if(PlayerProfile.GetInstance().GetGold() < 12) {
            GetGold getGold = DCUIManager.Instance.GetUIComponent("GetGold") as GetGold;
            getGold.returningUi = string.Empty;
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType =
                Analytics.ScreenType.NoMoreMovesScreen;
            DCUIManager.Instance.Show("GetGold");
        } else {
            DCPurchasingHelper.BuyAdditionalMoves(12,
                (bool success)=>{
                    if (success) {
                        gameScene.AddFiveMoves();
                        HideAndClose();
                        AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(false, true);
                    } else {
                        Debug.LogWarning("The player has no more gold!");
                    }
                });
        }
    }
    public void LuckySpinButtonAction() {
        // Went to Roullete section
        ShowRoulette();
        if(PlayerProfile.GetInstance().IsVideoAdAvailable()) {
        }
    }
    /*------- Callback End -------*/

    /// <summary>
    /// Show this pre-roulette screen
    /// </summary>
    public void Show() {
        Initialize();

        // Set this screen active
        gameObject.SetActive(true);
        mainView.gameObject.SetActive(true);

        // Make the roullete small
        miniRoulette.transform.localScale = Vector3.zero;

        // Scroll in the this screen
        HOTween.To(mainView.transform, 1.0f, new TweenParms()
                    .Prop("localPosition", Vector3.zero)
                    .Ease(EaseType.EaseInOutQuad)
                    .OnComplete(()=>{}));
        ShowBody();
    }

    /// <summary>
    /// Hides the pre roulette screens and close it
    /// </summary>
    public void HideAndClose() {
        // Close the mini roulette menu
        HOTween.To(miniRoulette.transform, 0.5f, new TweenParms()
                    .Prop("localScale", Vector3.zero)
                    .Ease(EaseType.EaseInOutQuad)
                    .OnComplete(()=>{
                        // Scroll out this screen
                        HOTween.To(mainView.transform, 1.0f, new TweenParms()
                            .Prop("localPosition", new Vector3(0, -2400, 0))
                            .Ease(EaseType.EaseInOutQuad)
                            .OnComplete(()=>{
                                // Set this screen inactive
                                mainView.gameObject.SetActive(false);
                            }));
                    }));
    }
    /// <summary>
    /// Shows the roulette.
    /// </summary>
    private void ShowRoulette() {
        HideBody();
        isInRouletteScreen = true; // Play goes into roulette screen
    }
    /// <summary>
    /// Hide the body. Precisely called when player goes into roullete screen.
    /// </summary>
    private void HideBody() {
        HOTween.To(miniRoulette.transform, 0.25f, new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(EaseType.EaseInOutQuad)
            .OnComplete(()=>{
                HOTween.To(bodyView.transform, 1.0f, new TweenParms()
                    .Prop("localPosition", new Vector3(0, -2400, 0))
                    .Ease(EaseType.EaseInOutQuad)
                    .OnComplete(()=>{
                        bodyView.gameObject.SetActive(false);
                    }));
            }));
    }
    /// <summary>
    /// Shows the body.
    /// </summary>
    private void ShowBody() {
        bodyView.gameObject.SetActive(true);
        HOTween.To(bodyView.transform, 1.0f, new TweenParms()
            .Prop("localPosition", new Vector3(0, 0, 0))
            .Ease(EaseType.EaseInOutQuad)
            .OnComplete(()=>{
                HOTween.To(miniRoulette.transform, 0.25f, new TweenParms()
                    .Prop("localScale", Vector3.one)
                    .Ease(EaseType.EaseInOutQuad));
            }));
    }
    /// <summary>
    /// Initialize pre-roulette screen with objective count.
    /// </summary>
    private void Initialize() {
        scoreLabel.gameObject.SetActive(false);
        objectiveGrid.Grid.SetActive(false);

        switch (gameScene.GetLevelObjectiveType) {
        case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
            scoreLabel.gameObject.SetActive(true);
            int scoreAchieved = gameScene.DCGameStats.Score;
            int scoreObjective = gameScene.DCLevelDataProperty.scoreObjective;
            scoreLabel.text = scoreAchieved + "/" + scoreObjective;
            break;
        case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
        case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
        case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
        case DiggyCubesGameScene.LevelObjectiveType.Rescue:
            // initiate the objective panel
            objectiveGrid.Grid.SetActive(true);
            objectiveGrid.SetupObjectiveGrid(gameScene);
            break;
        default:
            break;
        }

        // Reset flag
        isInRouletteScreen = false;
        // Set hearts
        heartTimer.ActivateTimerUpdate ( () => { UpdateHeartsDisplay(); } );
        UIDataManager.Instance.ChangeValue("gold",
            PlayerProfile.GetInstance().GetGold().ToString());
    }
    /// <summary>
    /// Updates heart's display.
    /// </summary>
    public void UpdateHeartsDisplay() {
        int numberOfHeart = PlayerProfile.GetInstance().GetHearts();
        for (int i = 0; i < heartIcons.Count; i++) {
            if (i + 1 <= numberOfHeart) heartIcons[i].SetActive(true);
            else heartIcons[i].SetActive(false);
        }
    }
}
