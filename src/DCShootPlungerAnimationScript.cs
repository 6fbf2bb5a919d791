/*
 * Triggers the fish's action animation and, at the start of a 1.5-second sequence, shoots a pooled
 * plunger from the fish toward each non-blank target, rotated to face it. Each plunger plays the
 * shoot sound when it starts and is hidden on arrival. isAnimationDone is set when the last one
 * lands.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

using System.Linq;


public class DCShootPlungerAnimationScript : DCGachaponAnimation
{
    public DCShootPlungerAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon, GameObject pFishObjectView) : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    /// <summary>
    /// Nine plunger instances are created inactive; further targets reuse them in rotation.
    /// </summary>
    protected override void InitializeAnimationFxPrefabs()
    {
        // 1 effect view per target
        for (int i = 0; i < 9; i++)
        {
            GameObject effPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootPlunger") as GameObject;
            GameObject effInstance = GameObject.Instantiate(effPrefab) as GameObject;
            effInstance.transform.parent = gachaponViewTransform;
            effInstance.transform.localScale = Vector3.one;
            effInstance.transform.localPosition = Vector3.zero;

            effInstance.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();

            animationFxPrefabs.Enqueue(effInstance);
        }
    }

    protected override void CleanupAnimationFxPrefabs()
    {
        DestroyAllChildsWithName("ShootPlunger");
    }

    public override void PlayAnimation()
    {
        // Indexes the first target, so the target list must not be empty when this runs.
        GameTile<Transform> firstTile = gachapon.targets[0];
        Vector3 firstObjPos = ConvertWorldPosToHudCamWorldPos(firstTile.UserData.position);

        // fish animation
        gachaponView.FishViewAnimator.speed = 1.0f;
        gachaponView.FishViewAnimator.SetTrigger("action");

        Sequence combinedSequenceAnimation = new Sequence();
        // Tweening localScale to its current value changes nothing; the step exists so that
        // OnStart launches the plungers at time 0 and the sequence lasts 1.5 seconds.
        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms().Prop("localScale", fishViewObject.transform.localScale).OnStart(() =>
        {
            // Fully counted in this loop before any 1-second tween can complete, so only the last
            // plunger to land brings it to 0.
            int pendingPlungers = 0;
            for (int i = 0; i < gachapon.targets.Count; i++)
            {
                GameTile<Transform> targetTile = gachapon.targets[i];

                // avoid blank tiles
                if (IsTargetBlank(targetTile))
                    continue;
                pendingPlungers++;

                Vector3 toObjPos = ConvertWorldPosToHudCamWorldPos(targetTile.UserData.position);

                // retrieve
                GameObject animFx = animationFxPrefabs.Dequeue() as GameObject;
                animationFxPrefabs.Enqueue(animFx);

                animFx.transform.localPosition = fishViewObject.transform.localPosition;
                DCGachaponAnimationEffect animFxScript = animFx.GetComponent<DCGachaponAnimationEffect>();
                animFxScript.ActivateEffect();

                // The direction runs from target to plunger. A target straight to the right gives
                // atan2(0, negative) = 180 degrees, rotated to 270.
                float dx = animFx.transform.position.x - toObjPos.x;
                float dy = animFx.transform.position.y - toObjPos.y;

                float angle = Mathf.Atan2(dy, dx) * 180.0f / Mathf.PI;
                animFx.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 90.0f));

                // The delay grows with the raw index i, so a blank target still leaves its
                // 0.05-second gap.
                HOTween.To(animFx.transform, 1.0f, new TweenParms()
                    .Prop("position", toObjPos)
                    .Delay(0.05f * i)
                    .OnStart(PlaySound)
                    .OnComplete((() =>
                {
                        animFxScript.DeactivateEffect();

                    if (--pendingPlungers == 0 && !isAnimationDone)
                    {
                        isAnimationDone = true;
                    }

                }))
                );
            }

        })));

        combinedSequenceAnimation.Play();
    }

    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes", false, 0.0f);
    }
}
