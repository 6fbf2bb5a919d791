/*
 * Pulsing warning on a text label: the label's color dims and returns in a loop, while a duplicate
 * text repeatedly grows and fades like a ghost. WarnEffect restarts both loops at a new rate, and
 * StopWarning kills them and hides both texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class WarningEffect : MonoBehaviour 
{
	[SerializeField]
	Text actualText;
	[SerializeField]
	Text duplicate;

    [SerializeField]
    private float slowestPulseRate = 1.5f;
    private float pulseRate = 1.0f;

	[SerializeField]
	Color dimColor;
	Color originalColor;

    private Sequence colorSequence;
    private Sequence ghostScaling;
    private Sequence ghostFading;

    void Awake() 
    {
        // Captured once so each pulse returns the label to its inspector color.
        originalColor = actualText.color;
    }

    public void WarnEffect(float pulseRate)
    {
        // The argument scales the slowest rate, e.g. 0.5 with slowestPulseRate 1.5 gives 0.75
        // seconds per pulse.
        this.pulseRate = pulseRate*slowestPulseRate;
        // Killing the old sequences first keeps repeated calls from stacking loops; the two calls
        // below reactivate the texts it deactivates.
        StopWarning();
    	WarnWithTextColor();
    	WarnWithGhosting();
    }

    private void WarnWithTextColor()
    {
        actualText.gameObject.SetActive(true);
        TweenParms param = new TweenParms();
        colorSequence = new Sequence();
        param.Prop("color", dimColor)
             .Ease(EaseType.EaseOutQuad);
        colorSequence.Append(HOTween.To(actualText, pulseRate*0.5f, param));

        param.NewProp("color", originalColor)
             .Ease(EaseType.EaseInQuad);
        colorSequence.Append(HOTween.To(actualText, pulseRate*0.5f, param));

        // -1 loops the dim-and-restore pair until StopWarning kills it.
        colorSequence.loops = -1;
        colorSequence.Play();
    }

    private void WarnWithGhosting()
    {
        duplicate.gameObject.SetActive(true);
        var endScale = new Vector3(2.5f, 2.5f, 2.5f);
        var startColor = duplicate.color;
        // Resets the ghost to normal size and full opacity, then keeps a transparent copy of its
        // color as the fade target.
        duplicate.transform.localScale = Vector3.one;
        startColor.a = 1.0f;
        duplicate.color = startColor;
        startColor.a = 0.0f;
        ghostScaling = new Sequence();
        ghostScaling.loops = -1;
        // Each loop waits 85% of a pulse, then grows the ghost to 2.5 times its size over one
        // pulse.
        ghostScaling.Append(HOTween.To(duplicate.transform, pulseRate, new TweenParms().Prop("localScale", endScale).Ease(EaseType.EaseOutCubic).Delay(pulseRate*0.85f)));
        ghostFading = new Sequence();
        ghostFading.loops = -1;
        ghostFading.Append(HOTween.To(duplicate, pulseRate, new TweenParms().Prop("color", startColor).Ease(EaseType.EaseOutCubic).Delay(pulseRate*0.85f)));

        ghostScaling.Play();
        ghostFading.Play();
    }

    public void StopWarning()
    {
        if (colorSequence != null && !colorSequence.isComplete)
        {
            colorSequence.Kill();
        }
        if (ghostScaling != null && !ghostScaling.isComplete)
        {
            ghostScaling.Kill();
        }
        if (ghostFading != null && !ghostFading.isComplete)
        {
            ghostFading.Kill();
        }
        actualText.gameObject.SetActive(false);
        duplicate.gameObject.SetActive(false);
    }
}
