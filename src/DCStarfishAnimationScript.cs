/*
 * Plays the starfish effect: the fish slides out, a single effect instance shows at world origin,
 * and the fish slides back. Setup instantiates one effect, choosing the max-level prefab variant
 * when the player's level for this gachapon has reached the data's maxLevel. Cleanup resolves the
 * name the same way. Playing runs a three-step sequence and marks isAnimationDone when the
 * sequence ends.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCStarfishAnimationScript : DCGachaponAnimation
{
    public DCStarfishAnimationScript(Transform pGachaponViewTransform, 
        DiggyCubesGameScene pDcGameScene, 
        DCGachapon pGachapon,
        GameObject pFishObjectView)
    : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {
    }
    
    protected override void InitializeAnimationFxPrefabs ()
    {
        string prefabFullPath = ResolveAnimPrefabName();

        // The resolved name is appended to assetPath; the copy is parented to the gachapon view
        // and kept inactive until played.
        GameObject tempObj = Resources.Load(assetPath + prefabFullPath) as GameObject;
        GameObject animObj = Object.Instantiate(tempObj) as GameObject;
        animObj.transform.parent = gachaponViewTransform;
        animObj.transform.localScale = Vector3.one;
        animObj.SetActive(false);
        animationFxPrefabs.Enqueue(animObj);
    }

    string ResolveAnimPrefabName()
    {
        string starFishFxPath = "vfxStarfish_main";

        string gachaponId = gachapon.GachaponId;
        // At or above maxLevel the _max suffix selects the other prefab; the level is read on each
        // call, so the name reflects the level at that moment.
        if (PlayerProfile.GetInstance().GetGachaponLevel(gachaponId) >= DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId).maxLevel)
        {
            starFishFxPath += "_max";
        }

        return starFishFxPath;
    }
    
    protected override void CleanupAnimationFxPrefabs ()
    {
        DestroyAllChildsWithName(ResolveAnimPrefabName());
    }
    
    public override void PlayAnimation ()
    {
        // main animation here
        PlaySound();
        
        // The flag is cleared first and set again only by the sequence's OnComplete, after all
        // three steps.
        isAnimationDone = false;
        // With one pooled object, Dequeue and Enqueue return the same effect every time.
        GameObject fxInstance = animationFxPrefabs.Dequeue() as GameObject;
        animationFxPrefabs.Enqueue(fxInstance);

        Vector3 originalLocalPos = fishViewObject.transform.localPosition;
        Vector3 destinationLocalPos = originalLocalPos;
        // The fish moves 500 local units right; from x 100 it goes to 600, holds, then tweens back
        // to 100, taking 0.5 + 2.0 + 0.5 = 3 seconds.
        destinationLocalPos.x += 500;
        
        Sequence animationSequence = new Sequence(
            new SequenceParms().OnComplete(
                delegate{
                    fxInstance.SetActive(false);
                    isAnimationDone = true;
                }
            )
        );
        animationSequence.Append(HOTween.To(
            fishViewObject.transform,
            0.5f,
            new TweenParms()
                .Prop("localPosition", destinationLocalPos)
            )
        );
        // Tweening to the position already reached holds the fish still for two seconds while the
        // effect, placed at world origin in OnStart, plays.
        animationSequence.Append(HOTween.To(
            fishViewObject.transform,
            2.0f,
            new TweenParms()
            .Prop("localPosition", destinationLocalPos)
            .OnStart(
                delegate
                {
                    fxInstance.transform.position = Vector3.zero;
                    fxInstance.SetActive(true);
                }
            )
            .OnComplete(
                delegate{
                    // END HERE
                }
            )
            )
        );
        animationSequence.Append(HOTween.To(
            fishViewObject.transform,
            0.5f,
            new TweenParms()
                .Prop("localPosition", originalLocalPos)
            )
        );
        animationSequence.Play();
    }
    
    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("RainbowFish", true);
    }
}
