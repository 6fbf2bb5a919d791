/*
 * Fires a pooled bubble from the fish view toward each non-blank target, staggered by 0.05 seconds
 * per target index, and sets isAnimationDone when the last bubble arrives. Each bubble plays the
 * shoot sound as it starts. On arrival it is hidden, with an extra collect sound for the
 * BUBBLE_FISH gachapon.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;



public class DCShootBubblesAnimationScript : DCGachaponAnimation
{
    public DCShootBubblesAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon, GameObject pFishObjectView) : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    protected override void InitializeAnimationFxPrefabs()
    {
        // 1 effect view per target
        for (int i = 0; i < 7; i++)
        {
            GameObject effPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootBubbles") as GameObject;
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
        DestroyAllChildsWithName("ShootBubbles");
    }

    public override void PlayAnimation()
    {
        // All increments happen in this loop before any 1.5-second tween can finish, so the count
        // is complete before decrements begin. If every target is blank, it stays 0 and this
        // method does not set isAnimationDone.
        int pendingBubbles = 0;
        for (int i = 0; i < gachapon.targets.Count; i++)
        {
            GameTile<Transform> targetTile = gachapon.targets[i];

            // avoid blank tiles
            if (IsTargetBlank(targetTile))
                continue;
            pendingBubbles++;

            Vector3 toObjPos = ConvertWorldPosToHudCamWorldPos(targetTile.UserData.position);

            // retrieve
            GameObject animFx = animationFxPrefabs.Dequeue() as GameObject;
            animationFxPrefabs.Enqueue(animFx);

            // The bubble starts at the fish's local position, while its destination is a
            // world-space HUD position.
            animFx.transform.localPosition = fishViewObject.transform.localPosition;
            DCGachaponAnimationEffect animFxScript = animFx.GetComponent<DCGachaponAnimationEffect>();
            animFxScript.ActivateEffect();

            HOTween.To(animFx.transform, 1.5f, new TweenParms()
                .Prop("position", toObjPos)
                .Delay(0.05f * i)
                .OnStart(PlaySound)
                .OnComplete(() =>
            {
                if (gachapon.GachaponId == "BUBBLE_FISH")
                {
                    DCSoundManager.GetInstance().PlaySfx("BubbleFishCollect", true, 0.0f);
                }

                animFxScript.DeactivateEffect();

                if (--pendingBubbles == 0 && !isAnimationDone)
                {
                    isAnimationDone = true;
                }

            })
            );

            // This tween starts once per non-blank target, each time toward the same zero local
            // position over 1 second.
            HOTween.To(fishViewObject.transform, 1.0f, new TweenParms()
                .Prop("localPosition", Vector3.zero)
                .Ease(EaseType.EaseInOutCubic));
        }
    }

    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootBubbles", true, 0.0f);
    }
}
