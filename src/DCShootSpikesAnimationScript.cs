/*
 * Plays a spike volley from the gachapon's fish view at every non-blank target. A pool of nine
 * spike effects is built under the gachapon view. Playing triggers the fish animator, then runs a
 * 1.5-second tween whose start launches one pooled spike toward each target. isAnimationDone is
 * set once every launched spike has finished its flight.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCShootSpikesAnimationScript : DCGachaponAnimation
{
    public DCShootSpikesAnimationScript(Transform pGachaponViewTransform, 
        DiggyCubesGameScene pDcGameScene, 
        DCGachapon pGachapon,
        GameObject pFishObjectView)
    : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {
    }
    
    protected override void InitializeAnimationFxPrefabs ()
    {
        // Create enough animations so it can already be called for sure.
        for (int i = 0; i < 9; i++) // SPECIAL CALCULATION FOR SHOOT SPIKES!!
        {
            // Each pooled copy is parented to the gachapon view at unit scale and zero local
            // position, then deactivated until a throw needs it.
            GameObject tempObj = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootSpikes") as GameObject;
            GameObject animObj = Object.Instantiate(tempObj) as GameObject;
            
            animObj.transform.parent = gachaponViewTransform;
            animObj.transform.localScale = Vector3.one;
            animObj.transform.localPosition = Vector3.zero;
            
            animObj.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();
            
            // Nine objects are queued; PlayAnimation cycles through them, so a tenth non-blank
            // target reuses the first object.
            animationFxPrefabs.Enqueue(animObj);
        }
    }
    
    protected override void CleanupAnimationFxPrefabs ()
    {
        DestroyAllChildsWithName("ShootSpikes");
    }
    
    public override void PlayAnimation ()
    {
        // targets must hold at least one tile, since index 0 is read before any loop runs.
        GameTile<Transform> firstTargetTile = gachapon.targets[0];
        Vector3 firstTargettedPosition = ConvertWorldPosToHudCamWorldPos(firstTargetTile.UserData.position);
        
        // animator doesn't create problem? it doesn't even jitter?
        gachaponView.FishViewAnimator.speed = 1.0f;
        gachaponView.FishViewAnimator.SetTrigger("action");
        
        Sequence animationSequence = new Sequence();
        
        // The tween sets localScale to the value it already has, so the fish does not resize; it
        // serves as a timed carrier whose OnStart starts the volley.
        animationSequence.Append(HOTween.To(
            fishViewObject.transform,
            1.5f,
            new TweenParms()
                .Prop("localScale", fishViewObject.transform.localScale)
                .OnStart(
                    delegate
                    {
                        // main animation here
                        int pendingSpikes = 0;
                        for (int i = 0; i < gachapon.targets.Count; i++)
                        {
                            GameTile<Transform> tile = gachapon.targets[i];
                            
                            if(IsTargetBlank(tile))
                                continue;
                            
                            Vector3 targetTilePosWorld = ConvertWorldPosToHudCamWorldPos(tile.UserData.position);
                            
                            // Dequeue then Enqueue hands out the pool head and puts it straight
                            // back at the tail, round-robin.
                            GameObject spikeFx = animationFxPrefabs.Dequeue() as GameObject;
                            animationFxPrefabs.Enqueue(spikeFx);
                            // The counter is shared by every spike's OnComplete, and all
                            // increments happen in this loop before any one-second flight can
                            // finish; if every target is blank it stays zero and isAnimationDone
                            // is not set here.
                            pendingSpikes++;

                            spikeFx.transform.localPosition = fishViewObject.transform.localPosition;
                            
                            DCGachaponAnimationEffect animFx = spikeFx.GetComponent<DCGachaponAnimationEffect>();
                            animFx.ActivateEffect();
                            
                            // calculate the rotation angle
                            float deltaX = spikeFx.transform.position.x - targetTilePosWorld.x;
                            float deltaY = spikeFx.transform.position.y - targetTilePosWorld.y;

                            // The delta points from the target back to the spike, and +90 turns
                            // its angle into the z rotation; a target straight below gives atan2
                            // of 90 degrees and a rotation of 180.
                            float angleDegree = Mathf.Atan2(deltaY, deltaX) * 180 / Mathf.PI;

                            spikeFx.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angleDegree + 90));
                            
                            // Launches are staggered by list index, blanks included, so target 4
                            // starts 0.2 seconds after the volley; PlaySound fires as each spike
                            // starts.
                            HOTween.To(
                                spikeFx.transform, 
                                1.0f, 
                                new TweenParms()
                                    .Prop("position", targetTilePosWorld)
                                    .Delay(0.05f * i)
                                    .OnStart(
                                        PlaySound
                                    )
                                    .OnComplete(
                                        delegate
                                        {
                                            animFx.DeactivateEffect();

                                            if (--pendingSpikes <= 0 && 
                                                !isAnimationDone)
                                            {
                                                isAnimationDone = true;
                                            }
                                        }
                                    )
                            );
                        }
                    }
                )
            )
        );
        
        animationSequence.Play();
    }
    
    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes", false);
    }
}
