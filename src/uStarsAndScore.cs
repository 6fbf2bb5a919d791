/*
 * Shows the level's running score and a fill bar with three star thresholds, gold being the full
 * bar. Initialize empties the bar and places the first two star markers at the bronze and silver
 * fractions of its width. Each UpdateStarFromScore call tweens the displayed number and the bar's
 * x scale. While the bar grows, its update callback awards stars in order as the scale passes each
 * threshold, and starsActivated makes each star play only once.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class uStarsAndScore : MonoBehaviour {

    [SerializeField] Image[] starContainers;
    [SerializeField] Image[] starsCompleted;
    [SerializeField] ParticleSystem[] starParticles;

    [SerializeField] Text scoreText;
    [SerializeField] RectTransform scoreFiller;
    
    /// <summary>
    /// Holds the bronze, silver and gold thresholds copied from the level in Initialize.
    /// </summary>
    int[] targetScores;
    int fillerIndex;
    /// <summary>
    /// Public because HOTween animates it by name; the number tween's update copies it into
    /// scoreText.
    /// </summary>
    public int scoreTweenTarget;

    /// <summary>
    /// Counts awarded stars from 0 to 3 and decides which threshold is checked next.
    /// </summary>
    int starsActivated;

    public bool IsStarUpAnimating { get { return isStarAnimating; } }

    /// <summary>
    /// Marker x equals the threshold divided by the gold score, times the bar width. With bronze
    /// 1000, silver 2000, gold 4000 and a 400-wide bar, the markers sit at 100 and 200.
    /// </summary>
    public void Initialize(RawDCLevelData level)
    {
        float scoreFillerWidth = scoreFiller.rect.width;
        var fillerScale = scoreFiller.localScale;
        fillerScale.x = 0;
        scoreFiller.localScale = fillerScale;


        targetScores = new int[3];
        targetScores[0] = level.scoreBronze;
        targetScores[1] = level.scoreSilver;
        targetScores[2] = level.scoreGold;
        fillerIndex = 0;
        starsActivated = 0;
        float ratio1 = targetScores[0] * 1f / (targetScores[2] * 1f);
        float ratio2 = targetScores[1] * 1f / (targetScores[2] * 1f);

        float target1 = ratio1 * scoreFillerWidth;
        float target2 = ratio2 * scoreFillerWidth;

        UpdateStarPosition(ref starContainers[0], target1);
        UpdateStarPosition(ref starContainers[1], target2);

        for(int i = 0; i < starsCompleted.Length; i++)
        {
            starsCompleted[i].gameObject.SetActive(false);
        }

        scoreText.text = "0";
    }

    /// <summary>
    /// Changes only the x of the anchored position and keeps y.
    /// </summary>
    void UpdateStarPosition(ref Image star, float posX)
    {
        Vector2 newPos = ((RectTransform)star.transform).anchoredPosition;
        newPos.x = posX;

        ((RectTransform)star.transform).anchoredPosition = newPos;
    }

    Tweener scoreTween;

    bool isStarAnimating = false;
    /// <summary>
    /// A score of 0 is ignored. An unfinished number tween is killed so the newest score wins.
    /// </summary>
    public void UpdateStarFromScore(int score)
    {
        if (score == 0)
            return;

        if (scoreTween != null && scoreTween.isComplete == false)
        {
            scoreTween.Kill();
        }

        TweenParms parms = new TweenParms();
        parms.Prop("scoreTweenTarget", score);
        parms.OnUpdate(() => {
            scoreText.text = scoreTweenTarget.ToString();
        });
        scoreTween = HOTween.To(this, 0.3f, parms);


        // The bar's fill fraction, clamped to 0 to 1: a score of 3000 against a 4000 gold score
        // gives 0.75.
        float scoreRatio = Mathf.Clamp(score * 1f / (DiggyCubesGameScene.Instance.DCLevelDataProperty.scoreGold * 1f), 0f, 1f);

        Vector3 targetScale = scoreFiller.localScale;
        targetScale.x = scoreRatio;
        TweenParms fillParams = new TweenParms();
        fillParams.Prop("localScale", targetScale);
        fillParams.OnUpdate(() =>
        {
            // The first star checks scoreObjective and the second scoreSilver, each against the
            // bar's live scale. The chained checks let a single step award several stars in order.
            float star1ScaleTo = DiggyCubesGameScene.Instance.DCLevelDataProperty.scoreObjective * 1f / (DiggyCubesGameScene.Instance.DCLevelDataProperty.scoreGold * 1f);
            float star2ScaleTo = DiggyCubesGameScene.Instance.DCLevelDataProperty.scoreSilver * 1f / (DiggyCubesGameScene.Instance.DCLevelDataProperty.scoreGold * 1f);

            if (scoreFiller.localScale.x >= star1ScaleTo && starsActivated == 0)
            {
                AnimateStarAchieved(0);
                starsActivated = 1;
            }
            if (scoreFiller.localScale.x >= star2ScaleTo && starsActivated == 1)
            {
                AnimateStarAchieved(1);
                starsActivated = 2;
            }
            if (scoreFiller.localScale.x >= 1f && starsActivated == 2)
            {
                AnimateStarAchieved(2);
                starsActivated = 3;
            }


        });
        HOTween.To(scoreFiller, 0.25f, fillParams);
    }

    /// <summary>
    /// Pops the star to 1.5 with an elastic ease over 1 second, then settles it to normal size; the
    /// particles and sound fire when the sequence starts playing.
    /// </summary>
    private void AnimateStarAchieved(int index)
    {
        GameObject star = starsCompleted[index].gameObject;
        star.SetActive(true);

        Sequence sequence = new Sequence();
        sequence.ApplyCallback(CallbackType.OnPlay, () =>
        {
            PlayStarUpArrivalParticle(index);
        });

        TweenParms parms = new TweenParms();
        parms.Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f));
        parms.Ease(EaseType.EaseOutElastic);
        sequence.Append(HOTween.To(star.transform, 1f, parms));

        parms.NewProp("localScale", Vector3.one);
        parms.Ease(EaseType.EaseOutCubic);
        sequence.Append(HOTween.To(star.transform, 0.5f, parms));

        sequence.Play();
    }

    private void PlayStarUpArrivalParticle(int idx)
    {
        ParticleSystem part = starParticles[idx];
        part.gameObject.SetActive(true);
        part.Play(true);

        DCSoundManager.GetInstance().PlaySfx("Acquire1Star", true, 0.00f);
    }
}
