/*
 * Plays a three-step HOTween sequence that moves a heart image from the world origin to a target
 * object, with IsAnimating true until the sequence ends. onHeartsReceived fires when the move step
 * finishes, before onHeartsAnimated fires at the end of the whole sequence.
 */
using UnityEngine;
using Holoville.HOTween;

public class DCHeartPurchaseAnimation : MonoBehaviour {

    [SerializeField] private GameObject heartEndTarget;
    [SerializeField] private GameObject heartImage;
    [SerializeField] private EaseType ease;
    [SerializeField] private float delay;

    private bool isAnimating = false;

    public bool IsAnimating
    {
        get
        {
            return isAnimating;
        }
    }

    /// <summary>
    /// Animates a heart traveling from the middle of the screen to the heart container
    /// </summary>
    public void AnimateHeartPurchase(System.Action onHeartsReceived, System.Action onHeartsAnimated)
    {
        Sequence sequence = new Sequence();
        sequence.ApplyCallback(CallbackType.OnComplete,
            () =>
            {
                isAnimating = false;
                if (onHeartsAnimated != null) onHeartsAnimated();
            }
            );

        //reset the heart position
        Vector3 startPos = new Vector3(0, 0);
        // Set before the first tween is built, so that tween's target is the origin and it holds
        // the heart still for delay seconds.
        heartImage.transform.position = startPos;

        TweenParms axisParams = new TweenParms().Prop("position", heartEndTarget.transform.position);
        // The same delay value serves both as this wait and as each step's duration.
        axisParams.Delay(delay);
        axisParams.Ease(ease);
        axisParams.OnComplete(() =>
        {
            if (onHeartsReceived != null) onHeartsReceived();
        });

        sequence.Append(HOTween.To(heartImage.transform, delay, new TweenParms().Prop("position", heartImage.transform.position)));
        sequence.Append(HOTween.To(heartImage.transform, delay, axisParams));

        isAnimating = true;
        // Targets the current scale, so this step keeps the heart's size while taking another
        // delay seconds to complete.
        TweenParms scaleDownParams = new TweenParms().Prop("localScale", heartImage.transform.localScale);
        sequence.Append(HOTween.To(heartImage.transform, delay, scaleDownParams));

        sequence.Play();
    }
}
