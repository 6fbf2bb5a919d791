/*
 * Animates the score label and three star icons as the score rises through scoreTargets, which
 * Initialize fills with the objective, silver and gold thresholds. UpdateScore queues fill tweens
 * for the current star and any stars passed, plus a tween of currScore whose updates rewrite the
 * label, all in one HOTween Sequence. A new update completes the previous sequence before building
 * its own. Separately, BeginStarAnimation marks a star as animating for two seconds, which
 * IsStarUpAnimating reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class IngameScoreBoard : MonoBehaviour
{
    private const float FILL_DURATION = 1.0f;

    /// <summary>
    /// Per-star state of the star-up effect. Only BeginStarAnimation and its coroutine move a star
    /// out of NOT_ANIMATED.
    /// </summary>
    enum STAR_UP_STATUS
    {
        NOT_ANIMATED = 0,
        ANIMATING = 1,
        DONE_ANIMATING = 2
    }

    /// <summary>
    /// These starIcons are the front facing animations or graphics
    /// that users will see. These are affected by animations
    /// in the hud
    /// </summary>
    [SerializeField]
    private List<UISprite> starIcons;

    /// <summary>
    /// Particles that is shown when a star is animated
    /// </summary>
    [SerializeField]
    private List<ParticleSystem> starUpParticles;

    /// <summary>
    /// These stars will animate starting from the back and
    /// then goes "up" to the front (which hopefully only
    /// has the outlines of the stars. These will be animating
    /// constantly while the front facing stars will be filled
    /// accordingly.
    /// </summary>
    [SerializeField]
    private List<UISprite> starUpStars;

    [SerializeField]
    private UILabel scoreLabel;

    /// <summary>
    /// Tweened by name in AnimateScoreUpdate. The label copies the value on each tween update.
    /// </summary>
    public int currScore;
    /// <summary>
    /// Index into both scoreTargets and starIcons for the star being filled. It is clamped to the
    /// last threshold after advancing.
    /// </summary>
    private int currStarIdx;
    private List<int> scoreTargets = new List<int>();

    [SerializeField]
    private UILabel labelMovesConstraint;

    [SerializeField]
    private UILabel droppedMove;

    private Sequence fillStarSeq;

    public List<UISprite> StarIcons {
        get {
            return starIcons;
        }
    }

    public List<ParticleSystem> StarUpParticles {
        get {
            return starUpParticles;
        }
    }

    public List<UISprite> StarUpStars {
        get {
            return starUpStars;
        }
    }

    public int AnimatedStars {
        get;
        set;
    }

    /// <summary>
    /// The score star indeces have separate statuses when animating.
    /// Since each star can be animated independently, there could be a case
    /// where two of the stars are being animated at the same time. 
    /// This is a problem since the animation sequence will have no references
    /// for them.
    /// 
    /// This function is used so that we know if we have to close the laser
    /// connecting the board piece and the score
    /// </summary>
    public bool IsStarUpAnimating
    {
        get {
            foreach(STAR_UP_STATUS status in this.starUpStatus) {
                if (status == STAR_UP_STATUS.ANIMATING) {
                    return true;
                }
                else {
                    continue;
                }
            }
            return false;
        }
    }

    public int CurrentStarIconIndex {
        get {
            return currStarIdx;
        }
    }

    void OnDestroy()
    {
        starIcons.Clear();
        starIcons = null;

        starUpParticles.ForEach(p => {
            p.Stop();
        });

        starUpParticles.Clear();
        starUpParticles = null;

        starUpStars.Clear();
        starUpStars = null;

        starUpStatus = null;
        scoreLabel = labelMovesConstraint = droppedMove = null;

        scoreTargets.Clear();
        scoreTargets = null;
    }
    

    /// <summary>
    /// Shows a copy of the moves label at its parent's origin, then grows it to 1.5 times its size
    /// while its alpha fades to zero over one second. It is hidden when the fade completes.
    /// </summary>
    public void AnimateDroppedMove() {
        this.droppedMove.gameObject.SetActive(true);

        // Feel free to adjust these variables accordingly.
        Vector3 targetScale = new Vector3(1.5f, 1.5f, 1.5f);
        this.droppedMove.text = this.labelMovesConstraint.text;
        this.droppedMove.transform.localPosition = Vector3.zero;
        this.droppedMove.transform.localScale = Vector3.one;
        this.droppedMove.color = Color.white;

        HOTween.To(this.droppedMove.transform, 1.0f, new TweenParms().
            Prop("localScale", targetScale));

        HOTween.To(this.droppedMove, 1.0f, new TweenParms().
            Prop("color", new Color(1, 1, 1, 0)).
            OnComplete(() => { 
                this.droppedMove.gameObject.SetActive(false); 
            }));
    }
    
    private void Awake()
    {
        // The star-up stars start hidden and are only shown by other callers.
        foreach(UISprite star in starUpStars) {
            star.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        this.currStarIdx = 0;
        this.currScore = 0;
        this.droppedMove.gameObject.SetActive(false);

        // starUpStatus is set by its field initializer, so the array already exists here even
        // though it is declared further down.
        for(int idx = 0; idx < starUpStatus.Length; ++idx) {
            starUpStatus[idx] = STAR_UP_STATUS.NOT_ANIMATED;
        }
    }

    /// <summary>
    /// Thresholds are stored in star order. Fill fractions are measured between neighbouring
    /// thresholds, so each threshold is expected to exceed the one before it.
    /// </summary>
    public void Initialize(DiggyCubesGameScene.DCLevelData dcLevelData)
    {
        scoreTargets = new List<int>();
        scoreTargets.Add(dcLevelData.scoreObjective);
        scoreTargets.Add(dcLevelData.scoreSilver);
        scoreTargets.Add(dcLevelData.scoreGold);

        Reset();
    }

    public void Reset()
    {
        currStarIdx = 0;
        currScore = 0;
        scoreLabel.text = string.Empty + currScore;
        AnimatedStars = 0;
        for(int idx = 0; idx < starUpStatus.Length; ++idx) {
            starUpStatus[idx] = STAR_UP_STATUS.NOT_ANIMATED;
        }

        foreach(UISprite star in starIcons) {
            star.fillAmount = 0.0f;
        }
    }

    public void UpdateScore(DiggyCubesGameScene dcGameScene, int newScore)
    {
        // Completing the running sequence jumps its tweens to their end values. The new tweens
        // therefore start from where the last update finished.
        if(fillStarSeq != null && !fillStarSeq.isComplete) {
            fillStarSeq.Complete();
        }

        fillStarSeq = new Sequence();

        // You're currently inside the target score
        if(newScore <= scoreTargets[currStarIdx]) {
            // Once every collect objective is done, the first star is filled completely whatever
            // the score, and the index advances only once. Otherwise the current star is partly
            // filled.
            if(WillForceFirstStarFromObjectives(dcGameScene)) {
                if(currStarIdx <= 0) {
                    ForceAnimateFirstStar(duration: 1.0f);
                    currStarIdx += 1;
                }
            }
            else {
                AnimateFillCurrentStar(newScore, duration: 1.0f);

                // Reaching a threshold exactly moves on to the next star. The clamp keeps the
                // index on the gold star after the last threshold.
                if(newScore == scoreTargets[currStarIdx]) {
                    currStarIdx += 1; 
                    currStarIdx = Mathf.Clamp(currStarIdx, 0, scoreTargets.Count - 1);
                }
            }
        }
        // Otherwise, we go over
        else if(newScore > scoreTargets[currStarIdx]) {
            // Example with thresholds 100, 200 and 300, currStarIdx 0 and newScore 250. The target
            // index is 2, so three fills run a third of a second each, delayed 0, 1/3 and 2/3.
            // Star 0 fills fully, star 1 fills fully, and star 2 fills to (250 - 200) / 100 = 0.5.
            int targetScoreIndex = GetTargetScoreIndex(newScore);

            if (targetScoreIndex == -1) {
                // Error
                return;
            }
            
            int animationsToDo = (targetScoreIndex - currStarIdx) + 1;
            // Above the gold threshold the target index is Count, one past the last star. Clamping
            // currStarIdx keeps the extra fills on the last star, which then ends full.
            animationsToDo = Mathf.Clamp(animationsToDo, 1, 99);

            float splitDuration = 1.0f / animationsToDo;

            for (int idx = 0; idx < animationsToDo; ++idx) {
                if (idx == (animationsToDo - 1)) { // On last one
                    AnimateFillCurrentStar(newScore, splitDuration, splitDuration * idx);
                }
                else {
                    AnimateFillCurrentStar(scoreTargets[currStarIdx], splitDuration, splitDuration * idx);
                    currStarIdx += 1;
                    currStarIdx = Mathf.Clamp(currStarIdx, 0, scoreTargets.Count - 1);
                }
            }
        }

        // The score count-up runs for the whole second alongside the star fills.
        AnimateScoreUpdate(newScore);
        fillStarSeq.Play();
    }

    /// <summary>
    /// True only for the three collect objective types, and only once the scene reports that every
    /// objective is achieved.
    /// </summary>
    private bool WillForceFirstStarFromObjectives(DiggyCubesGameScene dcGameScene)
    {
        DiggyCubesGameScene.DCLevelData levelData = dcGameScene.DCLevelDataProperty;

        if (dcGameScene.GetLevelObjectiveType != DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles
           && dcGameScene.GetLevelObjectiveType != DiggyCubesGameScene.LevelObjectiveType.CollectCube
           && dcGameScene.GetLevelObjectiveType != DiggyCubesGameScene.LevelObjectiveType.CollectLitter) {
            return false;
        }
        
        if (dcGameScene.HasAchievedAllObjectives()) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The fill is the score's share of the band between the previous threshold (0 for the first
    /// star) and the current one. With thresholds 100 and 200, a score of 150 gives 0.5, and scores
    /// below the band give 0.
    /// </summary>
    private void AnimateFillCurrentStar(int newScore, float duration = 1.0f, float delay = 0)
    {
        int prevScoreTarget = 0;
        if(currStarIdx > 0) {
            prevScoreTarget = scoreTargets[currStarIdx - 1];
        }

        float denominator = scoreTargets[currStarIdx] - prevScoreTarget;
        float numerator = newScore - prevScoreTarget;
        numerator = Mathf.Clamp(numerator, 0, denominator);
        
        float animateFillAmount = numerator / denominator;
        animateFillAmount = Mathf.Clamp(animateFillAmount, 0, 1);

        UISprite starIcon = starIcons[currStarIdx];
        TweenParms tweenHightlightStar = new TweenParms();
        tweenHightlightStar.Ease(EaseType.EaseOutCubic);
        tweenHightlightStar.Prop("fillAmount", animateFillAmount);
        // Inserting at a delay lets several fills in one update play one after another within the
        // same sequence.
        fillStarSeq.Insert(delay, HOTween.To(starIcon, duration, tweenHightlightStar));
    }

    private void ForceAnimateFirstStar(float duration = 1.0f, float delay = 0)
    {
        TweenParms tweenHightlightStar = new TweenParms();
        tweenHightlightStar.Ease(EaseType.EaseOutCubic);
        tweenHightlightStar.Prop("fillAmount", 1);

        UISprite starIcon = starIcons[0];
        fillStarSeq.Insert(delay, HOTween.To(starIcon, duration, tweenHightlightStar));
    }

    private void AnimateScoreUpdate(int newScore, float duration = 1.0f, float delay = 0)
    {
        // Animate score by an int
        TweenParms tweenScore = new TweenParms();
        tweenScore = new TweenParms();
        tweenScore.Ease(EaseType.EaseOutCubic);
        tweenScore.Prop("currScore", newScore);
        // HOTween writes currScore by field name. This callback copies it to the label on each
        // update, so the shown number counts up.
        tweenScore.OnUpdate(() => { 
            this.OnFillStarAnimUpdate(); 
        });

        fillStarSeq.Insert(delay, HOTween.To(this, duration, tweenScore));
    }

    private void OnFillStarAnimUpdate()
    {
        scoreLabel.text = string.Empty + currScore;
    }

    /// <summary>
    /// Returns the first threshold the score does not exceed, or Count when it exceeds them all.
    /// With 100, 200 and 300, a score of 200 gives 1 and a score of 350 gives 3.
    /// </summary>
    private int GetTargetScoreIndex(int newScore)
    {
        int i = 0;
        int len = scoreTargets.Count;

        for(i = 0; i < len; ++i) {
            if(newScore <= scoreTargets[i]) {
                return i;
            }
        }

        if(newScore > scoreTargets[len - 1]) {
            // You went over the limit
            return len;
        }

        return -1;
    }

    /// <summary>
    /// Sized for three stars. Indices passed to BeginStarAnimation have to be 0 to 2.
    /// </summary>
    private STAR_UP_STATUS[] starUpStatus = new STAR_UP_STATUS[3];

    /// <summary>
    /// Each star is timed by its own coroutine, so overlapping calls for different stars are
    /// tracked separately. After two seconds the status becomes DONE_ANIMATING rather than
    /// NOT_ANIMATED.
    /// </summary>
    public void BeginStarAnimation(int index)
    {
        starUpStatus[index] = STAR_UP_STATUS.ANIMATING;
        StartCoroutine(FinishStarAnimation(index));
    }

    private IEnumerator FinishStarAnimation(int index)
    {
        yield return new WaitForSeconds(2.0f);
        starUpStatus[index] = STAR_UP_STATUS.DONE_ANIMATING;
    }
}
