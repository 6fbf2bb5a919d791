/*
 * Plays the rainbow effect. The fish view slides 500 units right over 0.5 seconds, holds there for
 * 2 seconds while a single pooled effect is shown at the world origin, then slides back over 0.5
 * seconds. The sequence's OnComplete hides the effect and sets isAnimationDone after the full 3
 * seconds.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;



public class DCRainbowAnimationScript : DCGachaponAnimation
{
    public DCRainbowAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon, GameObject pFishObjectView) : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    /// <summary>
    /// The pool holds one effect instance, kept inactive until the hold step begins.
    /// </summary>
    protected override void InitializeAnimationFxPrefabs()
    {
        GameObject effPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/vfxRainbowFish_main") as GameObject;
        GameObject effInstance = GameObject.Instantiate(effPrefab) as GameObject;
        effInstance.transform.parent = gachaponViewTransform;
        effInstance.transform.localScale = Vector3.one;
        effInstance.SetActive(false);

        animationFxPrefabs.Enqueue(effInstance);
    }

    protected override void CleanupAnimationFxPrefabs()
    {
        DestroyAllChildsWithName("vfxRainbowFish_main");
    }

    public override void PlayAnimation()
    {
        PlaySound();

        // With one instance, dequeue and re-enqueue return the same object on every play and keep
        // it in the pool.
        GameObject fxInstance = animationFxPrefabs.Dequeue() as GameObject;
        animationFxPrefabs.Enqueue(fxInstance);

        Vector3 fishInitialPos = fishViewObject.transform.localPosition;
        Vector3 fishFinalPos = fishInitialPos;
        fishFinalPos.x += 500.0f;

        SequenceParms sequenceParms = new SequenceParms();
        sequenceParms.OnComplete(() =>
        {
            fxInstance.SetActive(false);
            isAnimationDone = true;
        });

        Sequence combinedSequenceAnimation = new Sequence(sequenceParms);
        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 0.5f, new TweenParms().Prop("localPosition", fishFinalPos)));
        // Tweening to the position the fish already reached makes this a 2-second hold that acts
        // as a timing slot for showing the effect.
        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 2.0f, new TweenParms().Prop("localPosition", fishFinalPos).OnStart(() =>
        {
            fxInstance.transform.position = Vector3.zero;
            fxInstance.SetActive(true);
        })));
        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 0.5f, new TweenParms().Prop("localPosition", fishInitialPos)));

        combinedSequenceAnimation.Play();
    }

    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("RainbowFish", true, 0.0f);
    }
}
