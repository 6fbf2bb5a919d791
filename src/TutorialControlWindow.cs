/*
 * Cheat window that lists every level and map tutorial from TutorialPool as a reset row; pressing
 * a row resets that tutorial in the player profile. Awake builds the rows once. The panel slides
 * up from hideOffset below its resting place on entry and slides back down on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class TutorialControlWindow : uGUIScreen
{
    [SerializeField]
    private RectTransform animatablePanel;

    [SerializeField]
    private float hideOffset;

    [SerializeField]
    private GameObject resetPrefab;
    [SerializeField]
    private RectTransform resetParent;
    [SerializeField]
    private GridLayoutGroup resetGroup;
    private int resetCount;

    protected override void Awake() 
    {
        base.Awake();
        Populate();
    }

    public override void EntranceAnimation()
    {
        // Stretches the screen over its whole parent before placing the inner panel hideOffset
        // units below its resting spot.
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        var offsetPosition = Vector3.zero;
        offsetPosition.y -= this.hideOffset;
        animatablePanel.anchoredPosition3D = offsetPosition;

        TweenParms param = new TweenParms();
        param.Prop("anchoredPosition3D", Vector3.zero);
        param.Ease(EaseType.EaseOutBack);
        param.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(OnShowCompleted));
        HOTween.To(animatablePanel, 0.5f, param);

    }

    protected override void ExitAnimation()
    {
        base.ExitAnimation();
        Vector3 offsetPosition = Vector3.zero;
        offsetPosition.y -= this.hideOffset;

        TweenParms param = new TweenParms();
        // Exit tweens to the same offset the entrance starts from, so the panel leaves the way it
        // came.
        param.Prop("anchoredPosition3D", offsetPosition);
        param.Ease(EaseType.EaseOutBack);
        param.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(OnHideCompleted));
        HOTween.To(animatablePanel, 0.5f, param);
    }

    private void Populate()
    {
        TutorialPool.Instance.ForEachLevelTutorial(PopulateLevelTutorials);
        TutorialPool.Instance.ForEachMapTutorial(PopulateMapTutorials);

        var cellSize = resetGroup.cellSize.y;
        var spacing = resetGroup.spacing.y;
        var sizeDelta = resetParent.sizeDelta;
        // The parent is sized so the grid fits all rows, e.g. 12 rows with cell height 60 and
        // spacing 10 give 840.
        sizeDelta.y = this.resetCount * (cellSize+spacing);
        resetParent.sizeDelta = sizeDelta;
    }

    private void PopulateLevelTutorials(LevelTutorial tutorial)
    {
        GameObject go = Instantiate(resetPrefab) as GameObject;
        // The GameObject name is the id that the row's callback later hands to OnResetTutorial, so
        // the name set here is what gets reset.
        go.name = "Level_"+tutorial.target;
        go.transform.SetParent(resetParent);
        resetCount++;
        var resetObject = go.GetComponent<ResetCheatObject>();
        resetObject.SetText("Level_"+tutorial.target);
        resetObject.callback = this.OnResetTutorial;
    }

    private void PopulateMapTutorials(MapTutorialData tutorial)
    {
        GameObject go = Instantiate(resetPrefab) as GameObject;
        // Map rows use the tutorial id unchanged as both name and label.
        go.name = tutorial.id;
        go.transform.SetParent(resetParent);
        resetCount++;
        var resetObject = go.GetComponent<ResetCheatObject>();
        resetObject.SetText(tutorial.id);
        resetObject.callback = this.OnResetTutorial;
    }

    private void OnResetTutorial(string id)
    {
        PlayerProfile.GetInstance().ResetTutorial(id);
    }

    public void CloseWindow()
    {
        // Closing returns to the screen named "MapHUD".
        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
    }
}
