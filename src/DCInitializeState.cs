using UnityEngine;
using Holoville.HOTween;

public class DCInitializeState : DCBaseState 
{
    private bool isDepthCommendationPlaying = false;
    private bool fromBriefing = true;

    public DCInitializeState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
    {
    } 

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        InitializeIngameUI();
        
        // prevent the show animation from doing it again after gachapon
        // the initial UI show will be done now from this section
        if (fromBriefing)
        {
            fromBriefing = false;
            // refresh main view. done to make sure properties such as position will be setup
            gameScene.UGuiHUD.CheckProperPosition();

            // make sure that all components is hidden before showing it with animation later on
            gameScene.UGuiHUD.HideMainView();

            gameScene.UGuiHUD.BriefingRibbon.Initialize();
            // initialize components before showing them
            gameScene.UGuiHUD.Initialize();
            // start the component show animation            
            if (!TutorialSystem.Instance.HasActiveTutorial || (TutorialSystem.Instance.HasActiveTutorial && TutorialSystem.Instance.ImmediatelyShowUI == true))
            {
                gameScene.UGuiHUD.Show();
            }            
        }

        this.isDepthCommendationPlaying = false;
        this.gameScene.BoardSwitchAnimation.CommenceBoardSwitch(false);
    }

    public override GameFlow.State OnUpdate()
    {
        if (!GetGameScene().CheckIfCubesAreMoving() && !gameScene.BoardSwitchAnimation.IsBoardMoving)
        {
            if (!this.isDepthCommendationPlaying)
            {
                this.isDepthCommendationPlaying = true;
            }

            return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
        }
        else
        {
            return GetGameFlow().CurrentState; //keep waiting
        }
    }

    private void InitializeIngameUI()
    {
        UIDataManager.Instance.ChangeValue("MoveConstraint", string.Empty + gameScene.GetRemainingMoves());
    }
}
