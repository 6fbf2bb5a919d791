/*
 * Plays the slash by triggering the fish's action animation and placing a pooled slash effect
 * directly on each non-blank target. All effects are cleared one second later. The pool is sized
 * to the board height, and PlayAnimation caps the number of targets it visits at that pool size.
 * The delayed callback also resets the fish rotation and sets isAnimationDone.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;



public class DCSamuraiSlashAnimationScript : DCGachaponAnimation
{
    public DCSamuraiSlashAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon, GameObject pFishObjectView) : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    protected override void InitializeAnimationFxPrefabs()
    {
        // 1 effect view per horizontal line (cause the spawner covers the whole horizontal band of tiles
        for (int i = 0; i < dcGameScene.BoardHeight; i++)
        {
            GameObject effPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/SlashFx") as GameObject;
            // If the prefab cannot be loaded, the pool stays empty and PlayAnimation then visits
            // no targets.
            if (effPrefab == null) break;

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
        DestroyAllChildsWithName("SlashFx");
    }

    public override void PlayAnimation()
    {
        gachaponView.FishViewAnimator.speed = 1.0f;
        gachaponView.FishViewAnimator.SetTrigger("action");

        // ensure animation can be fully played
        int loopLength = Math.Min(gachapon.targets.Count, animationFxPrefabs.Count);

        for (int i = 0; i < loopLength; i++)
        {
            GameTile<Transform> targetTile = gachapon.targets[i];

            // avoid blank tiles
            if (IsTargetBlank(targetTile))
                continue;

            Vector3 toObjPos = ConvertWorldPosToHudCamWorldPos(targetTile.UserData.position);

            // retrieve
            GameObject animFx = animationFxPrefabs.Dequeue() as GameObject;
            animationFxPrefabs.Enqueue(animFx);

            // The slash is placed straight on the target's HUD position instead of travelling from
            // the fish.
            animFx.transform.position = toObjPos;
            DCGachaponAnimationEffect animFxScript = animFx.GetComponent<DCGachaponAnimationEffect>();
            animFxScript.ActivateEffect();
        }

        // delay dismissing of effect
        gachaponView.StartCoroutine(DelayedAction(1.0f, () =>
        {
            fishViewObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            isAnimationDone = true;

            // Cycling the queue exactly Count times touches every instance once and leaves the
            // pool in its original order.
            for (int i = 0; i < animationFxPrefabs.Count; i++)
            {
                GameObject animFx = animationFxPrefabs.Dequeue() as GameObject;
                animationFxPrefabs.Enqueue(animFx);
                DCGachaponAnimationEffect animFxScript = animFx.GetComponent<DCGachaponAnimationEffect>();
                animFxScript.DeactivateEffect();
            }
        }));
    }

    public override void PlaySound()
    {

    }
}
