/*
 * Throws pooled shurikens from the fish view at each non-blank target. After a delay it clears
 * them and flies a "+N" label along a curved path from the first target to the HUD moves counter.
 * InitializeAnimationFxPrefabs builds the shuriken pool and the hidden label, and fills the label
 * text from NINJA_SQUID data at the player's level. PlayAnimation launches the shurikens and
 * schedules the label run through a coroutine on the gachapon view. isAnimationDone is set in that
 * delayed callback, before the label starts moving.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;



public class DCShootShurikenAnimationScript : DCGachaponAnimation
{


    /// <summary>
    /// Label object reused on every play; it stays inactive except while its movement sequence
    /// runs.
    /// </summary>
    private GameObject plusOnemoveObject;
    /// <summary>
    /// Text component found in the label's children; when it is null, the prefab's own text is left
    /// unchanged.
    /// </summary>
    private TextMesh textMesh; 

    public DCShootShurikenAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon, GameObject pFishObjectView) : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    protected override void InitializeAnimationFxPrefabs()
    {
        // 1 effect view per target
        for (int i = 0; i < 7; i++)
        {
            GameObject effPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootShuriken") as GameObject;
            GameObject effInstance = GameObject.Instantiate(effPrefab) as GameObject;
            effInstance.transform.parent = gachaponViewTransform;
            effInstance.transform.localScale = Vector3.one;
            effInstance.transform.localPosition = Vector3.zero;

            effInstance.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();

            animationFxPrefabs.Enqueue(effInstance);
        }

        GameObject plusOnemoveObjectPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootShurikenPlusOne") as GameObject;
        // auxiliary moving object
        plusOnemoveObject = GameObject.Instantiate(plusOnemoveObjectPrefab) as GameObject;
        plusOnemoveObject.transform.parent = gachaponViewTransform;
        plusOnemoveObject.transform.localScale = Vector3.one;
        plusOnemoveObject.transform.localPosition = Vector3.zero;
        textMesh = plusOnemoveObject.GetComponentInChildren<TextMesh>();

        // resolve text label
        string gachaponId = "NINJA_SQUID";
        int level = PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
        DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId);
        // The level picks a modifier by clamped index: level 3 with 5 modifiers uses index 2,
        // level 0 uses index 0 and level 9 uses index 4.
        if (textMesh != null && gachaponData.bonusPassiveModifiers != null && gachaponData.bonusPassiveModifiers.Count > 0)
            textMesh.text = "+" + gachaponData.bonusPassiveModifiers[Mathf.Clamp(level - 1, 0, gachaponData.bonusPassiveModifiers.Count - 1)];

        plusOnemoveObject.SetActive(false);
    }


    protected override void CleanupAnimationFxPrefabs()
    {
        DestroyAllChildsWithName("ShootShuriken");
    }

    public override void PlayAnimation()
    {
        // fish animation
        gachaponView.FishViewAnimator.speed = 1.0f;
        gachaponView.FishViewAnimator.SetTrigger("action");

        // Keeps every effect launched in this play so the delayed callback can hide them all,
        // including those their own tweens already hid.
        List<DCGachaponAnimationEffect> usedEffects = new List<DCGachaponAnimationEffect>();
        for (int i = 0; i < gachapon.targets.Count; i++)
        {
            GameTile<Transform> targetTile = gachapon.targets[i];

            // avoid blank tiles
            if (IsTargetBlank(targetTile))
                continue;

            Vector3 toObjPos = ConvertWorldPosToHudCamWorldPos(targetTile.UserData.position);

            // retrieve
            GameObject animFx = animationFxPrefabs.Dequeue() as GameObject;
            animationFxPrefabs.Enqueue(animFx);

            animFx.transform.localPosition = fishViewObject.transform.localPosition;
            DCGachaponAnimationEffect animFxScript = animFx.GetComponent<DCGachaponAnimationEffect>();
            animFxScript.ActivateEffect();
            usedEffects.Add(animFxScript);

            float dx = animFx.transform.position.x - toObjPos.x;
            float dy = animFx.transform.position.y - toObjPos.y;

            float angle = Mathf.Atan2(dy, dx) * 180.0f / Mathf.PI;

            animFx.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 90.0f));

            HOTween.To(animFx.transform, 1.0f, new TweenParms()
                .Prop("position", toObjPos)
                .Delay(0.05f * i)
                .OnStart(PlaySound)
                .OnComplete((() =>
            {
                animFxScript.DeactivateEffect();
                animFxScript.PlayCollisionParticles();
            }))
            );
        }

        // fire up "+1 move" label
        float delay = 2.0f + 0.05f * gachapon.targets.Count;
        gachaponView.StartCoroutine(DelayedAction(delay, () =>
        {
            // deactivate old effects after everything has been left behind
            for (int i = 0; i < usedEffects.Count; i++)
            {
                usedEffects[i].DeactivateEffect();
            }

            if (!isAnimationDone)
            {
                isAnimationDone = true;
            }

            // retrieve text mesh moving object
            GameTile<Transform> firstTile = gachapon.targets[0];
            Vector3 startPos = ConvertWorldPosToHudCamWorldPos(firstTile.UserData.position);
            Vector3 destPos = dcGameScene.UGuiHUD.InGameMovesUi.LabelMoves.transform.position;

            plusOnemoveObject.transform.position = startPos;
            plusOnemoveObject.transform.localScale = Vector3.zero;
            plusOnemoveObject.SetActive(true);

            // start movement
            Vector3[] path = new Vector3[3];
            path[0] = startPos;
            // The control point sits halfway in x and below the straight-line midpoint in y. For a
            // start y of 0 and a destination y of 4 it is 2 - 1 = 1, so the path dips before
            // rising.
            path[1] = new Vector3((path[0].x + destPos.x) / 2, destPos.y / 2 - (destPos.y - path[0].y) * 0.25f, destPos.z);
            path[2] = destPos;
            PlugVector3Path pathPlug = new PlugVector3Path(path, PathType.Curved);

            // Scales in over 0.5 seconds, travels for 1.5, then scales out over 0.5 and hides, 2.5
            // seconds in all.
            Sequence labelMovementSequence = new Sequence();
            labelMovementSequence.Append(HOTween.To(plusOnemoveObject.transform, 0.5f, new TweenParms()
                .Prop("localScale", Vector3.one)
                .Ease(EaseType.EaseInOutQuad)
                ));
            labelMovementSequence.Append(HOTween.To(plusOnemoveObject.transform, 1.5f, new TweenParms()
                .Prop("position", pathPlug)
                .Ease(EaseType.EaseInOutQuad)
                .OnComplete((() =>
                {
                }))
                ));
            labelMovementSequence.Append(HOTween.To(plusOnemoveObject.transform, 0.5f, new TweenParms()
                .Ease(EaseType.EaseInOutQuad)
                .Prop("localScale", new Vector3(0, 0, 0))
                .OnComplete((() =>
                {
                    plusOnemoveObject.SetActive(false);
                }))
                ));
            labelMovementSequence.Play();
        }));
    }

    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes", true, 0.0f);
    }
}
