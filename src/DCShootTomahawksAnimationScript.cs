/*
 * Throws spinning tomahawk effects from the fish view at the gachapon's non-blank targets. Setup
 * pools one effect per board cell. Playing triggers the fish animator, then a 1.5-second tween
 * starts a staggered, half-second linear throw per target, each spinning two extra turns. Only the
 * throw for the final list index sets isAnimationDone.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCShootTomahawksAnimationScript : DCGachaponAnimation
{
    public DCShootTomahawksAnimationScript(Transform pGachaponViewTransform, 
        DiggyCubesGameScene pDcGameScene, 
        DCGachapon pGachapon,
        GameObject pFishObjectView)
    : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {
    }
    
    protected override void InitializeAnimationFxPrefabs ()
    {
        // NOTE Enough for entire board
        int enoughFxTomehawkAmount = DiggyCubesGameScene.Instance.BoardWidth * DiggyCubesGameScene.Instance.BoardHeight;

        // Create enough animations so it can already be called for sure.
        for (int i = 0; i < enoughFxTomehawkAmount; i++) // SPECIAL CALCULATION FOR SHOOT TOMAHAWK!!
        {
            // Each copy starts parented to the gachapon view at unit scale and zero local
            // position, and is deactivated until thrown.
            GameObject tempObj = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootTomahawks") as GameObject;
            GameObject animObj = Object.Instantiate(tempObj) as GameObject;

            animObj.transform.parent = gachaponViewTransform;
            animObj.transform.localScale = Vector3.one;
            animObj.transform.localPosition = Vector3.zero;

            animObj.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();

            animationFxPrefabs.Enqueue(animObj);
        }
    }
    
    protected override void CleanupAnimationFxPrefabs ()
    {
        DestroyAllChildsWithName("ShootTomahawks");
    }
    
    public override void PlayAnimation ()
    {
        // main animation here
        GameTile<Transform> firstTargetTile = gachapon.targets[0];
        // targets must be non-empty because index 0 is read here.
        Vector3 firstTargettedPosition = ConvertWorldPosToHudCamWorldPos(firstTargetTile.UserData.position);
        
        // animator doesn't create problem? it doesn't even jitter?
        gachaponView.FishViewAnimator.speed = 1.0f;
        gachaponView.FishViewAnimator.SetTrigger("action");
        
        Sequence animationSequence = new Sequence();
        
        // The localScale tween targets the current scale, so the fish keeps its size while this
        // 1.5-second tween hosts the throw loop in its OnStart.
        animationSequence.Append(HOTween.To(
            fishViewObject.transform,
            1.5f,
            new TweenParms()
                .Prop("localScale", fishViewObject.transform.localScale)
                .OnStart(
                    delegate
                    {
                        // main animation here

                        for (int i = 0; i < gachapon.targets.Count; i++)
                        {
                            GameTile<Transform> tile = gachapon.targets[i];
                            
                            if(IsTargetBlank(tile))
                                continue;
                            
                            Vector3 targetTilePosWorld = ConvertWorldPosToHudCamWorldPos(tile.UserData.position);
                            
                            // The pool head is reused and pushed back to the tail, cycling through
                            // the pooled effects.
                            GameObject tomahawkFx = animationFxPrefabs.Dequeue() as GameObject;
                            animationFxPrefabs.Enqueue(tomahawkFx);

                            tomahawkFx.transform.localPosition = fishViewObject.transform.localPosition;
                            
                            DCGachaponAnimationEffect animFx = tomahawkFx.GetComponent<DCGachaponAnimationEffect>();
                            animFx.ActivateEffect();
                            
                            // calculate the rotation angle
                            float deltaX = tomahawkFx.transform.position.x - targetTilePosWorld.x;
                            float deltaY = tomahawkFx.transform.position.y - targetTilePosWorld.y;

                            // The delta runs from the target to the effect, and atan2 in degrees
                            // plus 90 sets the facing; a target directly to the left (deltaX
                            // positive, deltaY zero) gives 0 + 90 = 90 degrees.
                            float angleDegree = Mathf.Atan2(deltaY, deltaX) * 180 / Mathf.PI;

                            tomahawkFx.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angleDegree + 90));

                            // Only the entry at the last index sets the completion flag; its
                            // delay, 0.05 times the index, is the largest and every throw lasts
                            // 0.5 seconds, so it lands last. If that last target is blank it is
                            // skipped and no throw sets isAnimationDone.
                            if (i >= gachapon.targets.Count - 1)
                            {
                                // The rotation end value adds 720 degrees to the facing angle,
                                // giving two full turns during the linear flight.
                                HOTween.To(
                                    tomahawkFx.transform, 
                                    0.5f, 
                                    new TweenParms()
                                        .Prop("position", targetTilePosWorld)
                                        .Ease(EaseType.Linear)
                                        .Prop("localEulerAngles", new Vector3(0, 0, angleDegree + 90 + 720))
                                        .Delay(0.05f * i)
                                        .OnStart(
                                            PlaySound
                                        )
                                        .OnComplete(
                                            delegate
                                            {
                                                animFx.DeactivateEffect();

                                                if (!isAnimationDone)
                                                {
                                                    isAnimationDone = true;
                                                }
                                            }
                                        )
                                );
                            }
                            else
                            {
                                // Every other throw has the same motion and timing but only hides
                                // its effect on landing.
                                HOTween.To(
                                    tomahawkFx.transform, 
                                    0.5f, 
                                    new TweenParms()
                                        .Prop("position", targetTilePosWorld)
                                        .Ease(EaseType.Linear)
                                        .Prop("localEulerAngles", new Vector3(0, 0, angleDegree + 90 + 720))
                                        .Delay(0.05f * i)
                                        .OnStart(
                                            PlaySound
                                        )
                                        .OnComplete(
                                            delegate
                                            {
                                                animFx.DeactivateEffect();
                                            }
                                        )
                                );
                            }
                        }
                    }
                )
            )
        );
        
        animationSequence.Play();
    }
    
    public override void PlaySound()
    {
        // This sound call passes true as its second argument and runs once at the start of each
        // throw.
        DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes", true);
    }
}
