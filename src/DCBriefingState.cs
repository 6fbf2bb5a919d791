/*
 * Shows the briefing ribbon the first time the flow enters this state and then hands over to
 * WaitForUserInput. Outside stand-alone mode, that first entry also records the game screen for
 * analytics and increases the play count of the selected level.
 */
using UnityEngine;

public class DCBriefingState : DCBaseState
{
    #region Fields
    private IngameBriefingScreen briefingUI;
    private bool allowTransition;

    private bool wasDisplayed;
    #endregion Fields

    #region Properties

    /// <summary>
    /// Returns if this state was displayed already
    /// </summary>
    public bool WasDisplayed
    {
        get
        {
            return this.wasDisplayed;
        }
    }
    #endregion Properties

    #region  Constructors and Destructors

    /// <summary>
    /// Initializes the second state of the Game Flow, Briefing.
    /// </summary>
    public DCBriefingState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
    {
        this.wasDisplayed = false;
    }
    #endregion Constructors and Destructors


    #region Methods

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState); // mandatory to invoke base method for all extended methods.

        // wasDisplayed is set only here and never cleared in this class, so the ribbon, analytics
        // and play count happen once per instance.
        if (!this.wasDisplayed)
        {
            bool standAlone = this.gameScene.StandAlone;

            if (!standAlone)
            {
                AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.GameScreen;
                UserProgressHandler.GetInstance().Controller.IncreaseLevelPlayCount(PlayerProfile.GetInstance().SelectedLevel);
            }

            this.gameScene.UGuiHUD.BriefingRibbon.Show(this.OnBriefingUIExit);
            this.allowTransition = true;
            this.wasDisplayed = true;
        }
    }

    public override GameFlow.State OnUpdate()
    {
        // allowTransition is never reset, so any later entry also moves on at the first update;
        // before the first entry it is false and the flow stays here.
        if (this.allowTransition)
        {
            return this.GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
        }

        return this.GetGameFlow().CurrentState;
    }

    private void OnBriefingUIExit()
    {
    }

    private void PlayStartCommendation()
    {
        CommendationManager.CommendationType startCommendation = CommendationManager.CommendationType.StartGame;
        this.gameScene.CommendationMngr.PlayCommendation(startCommendation);
    }

    public override void Dispose()
    {
        this.briefingUI = null;
        base.Dispose();
    }

    #endregion Methods
}
