/*
 * Base class for gachapon visual effects. The constructor stores the view transform, its
 * uGachaponView component, the scene, the gachapon and the fish view object, then has the subclass
 * build its effect instances. Subclasses implement PlayAnimation and PlaySound, keep their
 * instances in animationFxPrefabs and remove them through CleanUp. Shared helpers cover HUD
 * positioning, blank-tile tests and delayed callbacks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public abstract class DCGachaponAnimation
{
    /// <summary>
    /// Untyped queue of effect instances; callers dequeue and re-enqueue to cycle through them.
    /// </summary>
    protected Queue animationFxPrefabs;
    protected ParticleSystem auxiliaryParticleSystem;
    protected Transform gachaponViewTransform;
    protected GameObject fishViewObject;
    protected DiggyCubesGameScene dcGameScene;
    protected DCGachapon gachapon;
    public bool isAnimationDone;
    protected uGachaponView gachaponView;

    public DCGachaponAnimation(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene,
        DCGachapon pGachapon, GameObject pFishObjectView)
    {
        this.animationFxPrefabs = new Queue();
        this.gachaponViewTransform = pGachaponViewTransform;
        this.gachaponView = this.gachaponViewTransform.gameObject.GetComponent<uGachaponView>();
        this.dcGameScene = pDcGameScene;
        this.gachapon = pGachapon;
        this.fishViewObject = pFishObjectView;

        // Runs last, so the fields above are set for the override, but it runs before any subclass
        // constructor body.
        InitializeAnimationFxPrefabs();
    }

    protected void DestroyAllChildsWithName(String name)
    {
        List<GameObject> a = new List<GameObject>();
        foreach (Transform tr in gachaponViewTransform)
        {
            // Matches by substring, so instantiated copies carrying Unity's "(Clone)" suffix are
            // found too.
            if (tr.gameObject.name.Contains(name))
            {
                a.Add(tr.gameObject);
            }
        }

        a.ForEach((GameObject child) =>
        {
            GameObject.Destroy(child);
        });
    }

    protected abstract void CleanupAnimationFxPrefabs();
    protected abstract void InitializeAnimationFxPrefabs();
    public abstract void PlayAnimation();

    public void CleanUp()
    {
        this.CleanupAnimationFxPrefabs();
    }

    public Vector3 ConvertWorldPosToHudCamWorldPos(Vector3 destinationWorldPosition)
    {
        // Projects to screen pixels with the main camera, drops the depth, then unprojects with
        // the HUD camera.
        Vector3 tempWorldPosition = dcGameScene.MainCamera.WorldToScreenPoint(destinationWorldPosition);
        tempWorldPosition.z = 0f;

        Vector3 finalDestinationWorldPosition =
            dcGameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(tempWorldPosition);
        return finalDestinationWorldPosition;
    }

    protected void PlayAuxiliaryParticles()
    {
        if (this.auxiliaryParticleSystem != null)
        {
            this.auxiliaryParticleSystem.Play();
        }
    }

    protected void TweenDim()
    {
        Debug.LogError("TODO:TweenDim() ");
    }

    protected void TweenUndim()
    {
        Debug.LogError("TODO:TweenUndim() ");
    }

    public abstract void PlaySound();

    protected bool IsTargetBlank(GameTile<Transform> target)
    {
        DCTile dcTile = GameScene.GetTileFromObject(target.UserData) as DCTile;
        // A target that isn't a DCTile counts as not blank.
        if (dcTile != null)
        {
            if (dcTile.IsBlank)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A coroutine: it only runs when started on a MonoBehaviour, and it waits in scaled time.
    /// </summary>
    public static IEnumerator DelayedAction(float secondsDelay, Action delayedAction)
    {
        yield return new WaitForSeconds(secondsDelay);
        delayedAction();
    }

    public const int MAX_PARTICLE_FX = 30;
    public const string assetPath = "Prefabs/Gachapon/GachaponEffects/";
}
