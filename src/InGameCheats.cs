/*
 * Debug cheat panel for the match-3 game scene. Show stores the HUD and scene and slides the panel
 * in. Each cheat then changes score, moves, mana or the board through those stored references, and
 * most of them call Hide to slide the panel out. Show must run before any cheat, since the cheats
 * read the fields it sets.
 */
using UnityEngine;
using Holoville.HOTween;

public class InGameCheats : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private Vector2 hideOffsetMin;
    [SerializeField]
    private Vector2 hideOffsetMax;

    private bool isDisplayed;

    private uInGameHUD hud;
    private DiggyCubesGameScene gameScene;

    public bool IsDisplayed
    {
        get { return isDisplayed; }
    }

    public void Show(uInGameHUD hud, DiggyCubesGameScene gameScene)
    {
        // isDisplayed is cleared only when the hide tween completes, so calling Show while the
        // panel is still sliding out does nothing.
        if ( isDisplayed )
        {
            return ;
        }
        this.hud = hud;
        this.gameScene = gameScene;
        isDisplayed = true;

        // Zero offsets put the panel's edges back on its anchors; Hide tweens them out to the
        // inspector-set hideOffsetMin and hideOffsetMax.
        TweenParms param = new TweenParms();
        param.Prop("offsetMin", Vector2.zero);
        param.Prop("offsetMax", Vector2.zero);
        param.Ease(EaseType.EaseOutBack);
        HOTween.To(transform, 0.5f, param);
    }

    public void Hide()
    {
        TweenParms param = new TweenParms();
        param.Prop("offsetMin", hideOffsetMin);
        param.Prop("offsetMax", hideOffsetMax);
        param.Ease(EaseType.EaseOutBack);
        param.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(delegate() {
            isDisplayed = false;
        } ));
        HOTween.To(transform, 0.5f, param);
    }

    public void AutoWin3Stars()
    {
        DiggyCubesGameScene.winFromCheatsQQQ = true;
        // Passes the gap to the gold threshold, e.g. scoreGold 5000 with Score 3200 gives 1800.
        // The silver and objective variants below work the same way.
        gameScene.DCGameStats.TrackScore(gameScene.DCLevelDataProperty.scoreGold-gameScene.DCGameStats.Score);
        hud.UpdateScore(gameScene.DCGameStats.Score);
        Hide();
    }

    public void AutoWin2Stars()
    {
        DiggyCubesGameScene.winFromCheatsQQQ = true;
        gameScene.DCGameStats.TrackScore(gameScene.DCLevelDataProperty.scoreSilver-gameScene.DCGameStats.Score);
        hud.UpdateScore(gameScene.DCGameStats.Score);
        Hide();
    }

    public void AutoWin1Star()
    {
        DiggyCubesGameScene.winFromCheatsQQQ = true;
        gameScene.DCGameStats.TrackScore(gameScene.DCLevelDataProperty.scoreObjective-gameScene.DCGameStats.Score);
        hud.UpdateScore(gameScene.DCGameStats.Score);
        Hide();
    }

    public void AutoLose()
    {
        DiggyCubesGameScene.loseFromCheatsQQQ = true;
        // First passes minus the current score, then 80% of the objective rounded down, e.g.
        // objective 1000 gives 800.
        gameScene.DCGameStats.TrackScore(-gameScene.DCGameStats.Score);
        gameScene.DCGameStats.TrackScore(Mathf.FloorToInt(gameScene.DCLevelDataProperty.scoreObjective*0.8f));
        hud.UpdateScore(gameScene.DCGameStats.Score);
        // Calls TrackMove once per remaining move, e.g. 4 remaining moves give 4 calls.
        for (int i=gameScene.GetRemainingMoves(); i>0; i--)
        {
            gameScene.DCGameStats.TrackMove();
        }
        UIDataManager.Instance.ChangeValue("MoveConstraint", "0");
        Hide();
    }

    public void AutoMovesCompen()
    {
        DiggyCubesGameScene.goToMovesCompensationQQQ = true;
        // Sets its own flag, then takes the one-star path, which also hides the panel.
        AutoWin1Star();
    }

    public void EnableUndoSwap()
    {
        gameScene.CheatToggleUndoSwap(true);
        Hide();
    }

    public void DisableUndoSwap()
    {
        gameScene.CheatToggleUndoSwap(false);
        Hide();
    }

    public void ShuffleBoard()
    {
        gameScene.CheatForceShuffle();
        Hide();
    }
	
	public void AddFiveMoves()
    {
        // Unlike most cheats this leaves the panel open, so it can be pressed repeatedly.
        gameScene.AddFiveMoves();
    }

    public void ReduceMovesToOne()
    {
        gameScene.CheatTakeMeDownToOne();
        Hide();
    }

    public void FillGachapon() 
    {
        // The new mana is shown both on the scene's own HUD fill image and on the stored hud's
        // gachapon fills.
        gameScene.Mana += 10;
        DiggyCubesGameScene.Instance.UGuiHUD.UpdateManaFillImage();
        hud.UpdateAllGachaponViewChargeFills();
        DCSoundManager.GetInstance().PlaySfx("GetMana", true, 0);
        Hide();
    }

    public void ConvertNextCubeToVBomb() {
        gameScene.CheatConvertNextCubeToBomb(CubeStatus.BombLineVertical);
        Hide();
    }

    public void ConvertNextCubeToHBomb() {
        gameScene.CheatConvertNextCubeToBomb(CubeStatus.BombLineHorizontal);
        Hide();
    }

    public void ConvertNextCubeToAreaBomb() {
        gameScene.CheatConvertNextCubeToBomb(CubeStatus.BombArea);
        Hide();
    }

    public void ConvertNextCubeToColorBomb() {
        gameScene.CheatConvertNextCubeToBomb(CubeStatus.BombColor);
        Hide();
    }

    public void RestartGame() 
    {
        // Adds one heart before retrying; the panel is not hidden here.
        UserItemHandler.GetInstance().Controller.AddHeart(1);
        gameScene.RetryLevel();
    }
}
