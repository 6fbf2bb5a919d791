/*
 * Plays a reward fly-in with HOTween. An icon pops in at a start object and flies to the matching
 * currency counter, a "+amount!" label pops at the counter, and the icon then shrinks away.
 * IsAnimating is true from the start of AnimateReward until the sequence's completion callback.
 * That callback hides the icon, label and particles, then calls the caller's onComplete. Callers
 * check IsAnimating to ignore input while a reward is playing.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.UI;

public class ResourceAnimations : MonoBehaviour {
    [SerializeField]
    private Image rewardObject;
    [SerializeField]
    private EaseType ease;
    [SerializeField]
    private GameObject defaultStart;
    [SerializeField]
    private GameObject heartTarget;
    [SerializeField]
    private GameObject pearlTarget;
    [SerializeField]
    private GameObject goldTarget;

    public int rewardValue;

    [SerializeField]
    private Sprite heartSprite;
    [SerializeField]
    private Sprite pearlSprite;
    [SerializeField]
    private Sprite goldSprite;

    [SerializeField]
    private GameObject particleFX;

    [SerializeField]
    private Text labelReward;

    /// <summary>
    /// This is the flight time in seconds to the counter. endDelay sets the length of the idle step
    /// and of each closing step.
    /// </summary>
    [SerializeField]
    private float duration;

    [SerializeField]
    private float endDelay;

    private bool isAnimating;

    public bool IsAnimating {
        get { return isAnimating; }
    }


    public void AnimateReward(InsufficientDialog.CurrencyType t, int amount, GameObject targetStart = null, Action onComplete = null) {
       
        // Moving the object to the last sibling makes it draw above the other children of the same
        // parent.
        this.transform.SetAsLastSibling();

        if (targetStart == null) {
            targetStart = defaultStart;
        }

        // Any type other than HEART, PEARL or GOLD leaves the previous sprite in place.
        switch (t) {
            case InsufficientDialog.CurrencyType.HEART:
                rewardObject.sprite = heartSprite;
                break;
            case InsufficientDialog.CurrencyType.PEARL:
                rewardObject.sprite = pearlSprite;
                break;
            case InsufficientDialog.CurrencyType.GOLD:
                rewardObject.sprite = goldSprite;
                break;
        }

        rewardObject.gameObject.SetActive(true);

        isAnimating = true;

        Sequence animationSequence = new Sequence();
        // The completion callback is registered before any tween is appended, and it runs once the
        // whole sequence finishes.
        animationSequence.ApplyCallback(CallbackType.OnComplete, () => {
            rewardObject.gameObject.SetActive(false);
            isAnimating = false;
            particleFX.SetActive(false);

            labelReward.text = string.Empty;
            labelReward.gameObject.SetActive(false);

            if (onComplete != null) {
                onComplete();
            }
        });


        //Setup initial starting conditions
        Vector3 start = targetStart.transform.position;
        rewardObject.transform.position = start;
        rewardObject.transform.localScale = Vector3.one;

        // Heart is the default target, so HEART and any unlisted type fly to heartTarget.
        Vector3 currencyTargetPos = heartTarget.transform.position;
        switch (t) {
            case InsufficientDialog.CurrencyType.PEARL:
                currencyTargetPos = pearlTarget.transform.position;
                break;
            case InsufficientDialog.CurrencyType.GOLD:
                currencyTargetPos = goldTarget.transform.position;
                break;
        }

		TweenParms p = new TweenParms();
		p.Prop("position",currencyTargetPos);
		        
        p.Ease(ease);

        //Render out the VFX and get it to play in its initial state
        
        labelReward.transform.localScale = Vector3.zero;
        // The icon and label both start at zero scale, so neither is visible until its scale tween
        // runs. This also overrides the unit scale set above.
        rewardObject.transform.localScale = Vector3.zero;

        labelReward.gameObject.SetActive(true);
        // The label and particles are placed at the counter straight away, while the icon is still
        // at the start.
        labelReward.transform.position = currencyTargetPos;
        labelReward.text = "+" + amount + "!";

        particleFX.transform.position = currencyTargetPos;
        particleFX.SetActive(true);

        //First scale up object
        animationSequence.Append(HOTween.To(rewardObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.3f, 1.3f, 1))));
        //Scale back down object
        animationSequence.Append(HOTween.To(rewardObject.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)));
        //Idle for a bit
        animationSequence.Append(HOTween.To(rewardObject.transform, endDelay, new TweenParms().Prop("localScale", Vector3.one)));

        //Then animate to the new target
        animationSequence.Append(HOTween.To(rewardObject.transform, duration, p));


        //Scale up the text object
        animationSequence.Append(HOTween.To(labelReward.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1))));
        //Scale back down object
        animationSequence.Append(HOTween.To(labelReward.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)));

        //Shrink the object away
        animationSequence.Append(HOTween.To(rewardObject.transform, endDelay, new TweenParms().Prop("localScale", Vector3.zero)));
        animationSequence.Append(HOTween.To(rewardObject.transform, endDelay, new TweenParms().Prop("localRotation", Vector3.zero)));


        // The appended tweens run one after another, so the total time is 0.6 + duration + 3 ×
        // endDelay seconds. For example, duration 0.5 and endDelay 0.3 give 2.0 s, with the icon
        // reaching the counter at 1.1 s.
        animationSequence.Play();

    }
}
