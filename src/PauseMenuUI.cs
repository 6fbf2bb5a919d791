/*
 * Pause menu built on MapOptions. It keeps a static IS_DISPLAYED flag that is set on showing and
 * cleared when the hide sequence finishes or the game leaves for the map. While the confirm-to-map
 * dialog or the how-to-play screen is open, the overridden handlers return without acting. Going
 * to the map passes through the confirm dialog. Its confirm action unloads unused assets, forces a
 * garbage collection and changes scene.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;

public class PauseMenuUI : MapOptions
{
    [SerializeField]
    private HowToPlayScreen howToPlay;

    [SerializeField]
    private DCConfirmScreen confirmGoToMap;

    [SerializeField]
    private DiggyCubesGameScene gameScene;

    public static bool IS_DISPLAYED = false;
		
	protected override void	Awake ()
	{
        base.Awake();
		
		GetPanelComponent();
		
        confirmGoToMap.Initialize( ChangeToAdventureMap, null );
		
		IS_DISPLAYED = false;
	}
	
	protected override void	Initialize ()
	{
		base.Initialize();
		
		fbLogoutIcon.gameObject.SetActive(false);
	}
    	
    public override void OnTutorialClick()
    {
        if (confirmGoToMap.IsDisplayed || howToPlay.IsDisplayed)
            return;

        // The pause menu hides first, and how-to-play opens only once HIDE_FOR_OTHERS completes.
        tweenBundle.GetSequence("HIDE_FOR_OTHERS").BeginSequence(() => howToPlay.Show());
    }
	
	public override void	Show ()
	{
		if (gameScene != null)
		{
            // With a scene assigned, the menu opens only while the game flow's current state id is
            // 3; without a scene the check is skipped.
            if (gameScene.DiggyGameFlow.CurrentState.Id != 3)
				return;
		}
		
        if (confirmGoToMap.IsDisplayed || howToPlay.IsDisplayed)
            return;
		
		IS_DISPLAYED = true;
		
		EnableInput();
		base.Show ();
		
		Debug.LogError("this.gameScene.UGuiHUD.GachaponView.ToggleEnableEmissionsOfParticles(false);");
	}
	
	public override void	ShowWithoutDim ()
	{
        // Unlike Show, this skips the game-state check and the open-dialog checks.
        IS_DISPLAYED = true;

		EnableInput();
		base.ShowWithoutDim ();
	}
	
	public override void	OnToggleBGM ()
	{
        if (confirmGoToMap.IsDisplayed || howToPlay.IsDisplayed)
            return;

		base.OnToggleBGM ();
	}
	
	public override void	OnToggleSFX ()
	{
        if (confirmGoToMap.IsDisplayed || howToPlay.IsDisplayed)
            return;

		base.OnToggleSFX ();
	}
	
	public override void	OnCloseClick ()
	{
        if (confirmGoToMap.IsDisplayed || howToPlay.IsDisplayed)
            return;

        // IS_DISPLAYED stays true and input stays enabled until the hide animation finishes.
        tweenBundle.GetSequence("HIDE").BeginSequence(()
            => { IS_DISPLAYED = false; DisableInput(); });

		Debug.LogError("this.gameScene.UGuiHUD.GachaponView.ToggleEnableEmissionsOfParticles(true);");
	}
	
	public override void	OnGoToMapClicked ()
	{
		if (confirmGoToMap.IsDisplayed || howToPlay.IsDisplayed)
            return;

		confirmGoToMap.Show();
	}

    private void ChangeToAdventureMap()
    {
		IS_DISPLAYED = false;
		
        Resources.UnloadUnusedAssets();
        GC.Collect();
        SceneTransitionManager.ChangeScene( "AdventureMap_BC2", false );
    }
		
	public override void	OnFBIconClicked ()  
	{
        if (confirmGoToMap.IsDisplayed || howToPlay.IsDisplayed)
        	return;
	}
	
	protected override void Dispose ()
	{
		howToPlay = null;
       	confirmGoToMap = null;
		gameScene = null;
		
		base.Dispose ();
	}
}
