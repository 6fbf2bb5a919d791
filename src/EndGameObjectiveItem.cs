/*
 * Shows one objective's icon, an "achieved/target" count and a check or fail mark, which are set
 * by UpdateCount.
 */
using UnityEngine;

public class EndGameObjectiveItem : MonoBehaviour {
    [SerializeField]
    private UI2DSprite spriteIcon;
    [SerializeField]
    private UILabel objectiveCount;
    [SerializeField]
    private UISprite checkMark;
    [SerializeField]
    private UISprite failMark;

    private int achievedCount;
    private int targetCount;

    void Start () {}

    public void ChangeSpriteIcon2D(Sprite newSprite) {
        spriteIcon.sprite2D = newSprite;
    }

    public void UpdateCount(int achievedCount, int targetCount) {
        this.achievedCount = achievedCount;
        this.targetCount = targetCount;
        // The shown count is clamped to the range 0 to target, so 7 of 5 reads "5/5", while the
        // mark still uses the raw achieved value.
        objectiveCount.text = Mathf.Clamp(this.achievedCount, 0, this.targetCount) + "/" +
            this.targetCount;

        UpdateMarkIcon();
    }

    private void UpdateMarkIcon() {
        // The marks are optional; if either one is unassigned, neither is changed.
        if (checkMark == null || failMark == null) return;

        checkMark.gameObject.SetActive(false);
        failMark.gameObject.SetActive(false);
        // A target of 0 always shows the check.
        if (achievedCount >= targetCount) {
            checkMark.gameObject.SetActive(true);
        } else {
            failMark.gameObject.SetActive(true);
        }
    }

    void OnDestroy() {
        spriteIcon = null;
        objectiveCount = null;
        checkMark = failMark = null;
    }
}
