/*
 * Plays the light-orb sequence. The fish view is enlarged and jumps to two board positions with
 * particle bursts. It then fires one pooled orb at each non-blank target, and finally returns home
 * and shrinks back. PlayAnimation chains timed HOTween steps in one Sequence and takes orbs from
 * the pool that InitializeAnimationFxPrefabs filled. When the last orb lands, the board is
 * undimmed and isAnimationDone is set.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;



public class DCLightOrbAnimationScript : DCGachaponAnimation
{
    public DCLightOrbAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene dcGameScene, DCGachapon pGachapon, GameObject pFishObjectView) : base(pGachaponViewTransform, dcGameScene, pGachapon, pFishObjectView)
    {

    }

    /// <summary>
    /// Builds a pool of 30 orb instances parked inactive at the view's origin, plus one auxiliary
    /// particle system used for the bursts around each jump.
    /// </summary>
    protected override void InitializeAnimationFxPrefabs()
    {
        // 1 effect view per target
        for (int i = 0; i < 30; i++)
        {
            GameObject effPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/LightOrb") as GameObject;
            GameObject effInstance = GameObject.Instantiate(effPrefab) as GameObject;
            effInstance.transform.parent = gachaponViewTransform;
            effInstance.transform.localScale = Vector3.one;
            effInstance.transform.localPosition = Vector3.zero;
            effInstance.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();

            animationFxPrefabs.Enqueue(effInstance);
        }

        // initialize aux fx
        GameObject fxAuxPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/LightOrbAux") as GameObject;
        GameObject fxAuxInstance = GameObject.Instantiate(fxAuxPrefab) as GameObject;
        auxiliaryParticleSystem = fxAuxInstance.particleSystem;
        // World simulation keeps emitted particles where they were spawned, so moving the system
        // between the departure and arrival points leaves both bursts visible.
        auxiliaryParticleSystem.simulationSpace = ParticleSystemSimulationSpace.World;
        auxiliaryParticleSystem.gameObject.transform.parent = gachaponViewTransform;
        auxiliaryParticleSystem.gameObject.transform.localScale = Vector3.one;
        auxiliaryParticleSystem.gameObject.transform.localPosition = Vector3.zero;
    }

    protected override void CleanupAnimationFxPrefabs()
    {
        DestroyAllChildsWithName("LightOrb");
        DestroyAllChildsWithName("LightOrbAux");
    }

    public override void PlayAnimation()
    {
        // Each step below tweens rotation to its current value, so it changes nothing and only
        // serves as a timed slot whose OnStart does the work. Steps start at 0, 1.0, 1.5, 1.75,
        // 3.25, 4.75 and 6.25 seconds, and the sequence ends at 6.5.
        Sequence combinedSequenceAnimation = new Sequence();

        // The fish keeps this 1.75x scale for the whole sequence and is tweened back to 1 only in
        // the final OnComplete.
        fishViewObject.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f);
        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 1.0f, new TweenParms().Prop("rotation", fishViewObject.transform.rotation).OnStart(() =>
        {
            // Middle column of row 0, for example column 4 when BoardWidth is 8.
            GameTile<Transform> rightMiddleTile = dcGameScene.DCGameBoardProperty[dcGameScene.BoardWidth / 2, 0];
            Vector3 newFishPos = rightMiddleTile.UserData.position;
            // Tile positions are in main-camera world space; passing through screen coordinates
            // gives the matching point in the HUD camera's world, and z is flattened to 0 for the
            // HUD plane.
            newFishPos = dcGameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(dcGameScene.MainCamera.WorldToScreenPoint(newFishPos));
            newFishPos.z = 0.0f;


            // One burst at the departure point, then two at the arrival point.
            if (auxiliaryParticleSystem != null)
            {
                auxiliaryParticleSystem.transform.position = fishViewObject.transform.position;
                auxiliaryParticleSystem.Emit(1);
            }

            fishViewObject.transform.position = newFishPos;

            if (auxiliaryParticleSystem != null)
            {
                auxiliaryParticleSystem.transform.position = fishViewObject.transform.position;
                auxiliaryParticleSystem.Emit(2);
            }

        })));


        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 0.5f, new TweenParms().Prop("rotation", fishViewObject.transform.rotation).OnStart(() =>
        {

        })));

        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 0.25f, new TweenParms().Prop("rotation", fishViewObject.transform.rotation).OnStart(() =>
        {
            // Second jump targets the board centre, for example cell [4, 5] on an 8 by 10 board.
            GameTile<Transform> rightMiddleTile = dcGameScene.DCGameBoardProperty[dcGameScene.BoardWidth / 2, dcGameScene.BoardHeight / 2];
            Vector3 newFishPos = rightMiddleTile.UserData.position;
            newFishPos = dcGameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(dcGameScene.MainCamera.WorldToScreenPoint(newFishPos));
            newFishPos.z = 0.0f;

            if (auxiliaryParticleSystem != null)
            {
                auxiliaryParticleSystem.transform.position = fishViewObject.transform.position;
                auxiliaryParticleSystem.Emit(1);
            }

            fishViewObject.transform.position = newFishPos;

            if (auxiliaryParticleSystem != null)
            {
                auxiliaryParticleSystem.transform.position = fishViewObject.transform.position;
                auxiliaryParticleSystem.Emit(1);
            }

            // The board stays dimmed from here until the last orb lands.
            TweenDim();

        })));

        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms().Prop("rotation", fishViewObject.transform.rotation).OnStart(() =>
        {
        })));

        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms().Prop("rotation", fishViewObject.transform.rotation).OnStart(() =>
        {
            // Every increment happens in this loop before any orb tween can finish, so the count
            // is complete before the first decrement. If all targets are blank, no orb starts and
            // this step neither undims nor sets isAnimationDone.
            int pendingOrbs = 0;
            for (int i = 0; i < gachapon.targets.Count; i++)
            {
                GameTile<Transform> targetTile = gachapon.targets[i];

                // avoid blank tiles
                if (IsTargetBlank(targetTile))
                    continue;
                pendingOrbs++;

                Vector3 startObjPos = fishViewObject.transform.position;
                Vector3 toObjPos = ConvertWorldPosToHudCamWorldPos(targetTile.UserData.position);

                // retrieve
                GameObject animFx = animationFxPrefabs.Dequeue() as GameObject;
                animationFxPrefabs.Enqueue(animFx);

                animFx.transform.position = startObjPos;
                DCGachaponAnimationEffect animFxScript = animFx.GetComponent<DCGachaponAnimationEffect>();
                animFxScript.ActivateEffect();

                float dx = animFx.transform.position.x - toObjPos.x;
                float dy = animFx.transform.position.y - toObjPos.y;

                // dx and dy point from the target back to the orb. For a target straight above,
                // atan2 gives -90 degrees and the +90 offset yields a rotation of 0.
                float angle = Mathf.Atan2(dy, dx) * 180.0f / Mathf.PI;

                animFx.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 90.0f));

                // The delay uses the raw index i, so a skipped blank target still leaves its
                // 0.05-second gap in the stagger.
                HOTween.To(animFx.transform, 1.0f, new TweenParms()
                    .Prop("position", toObjPos)
                    .Delay(0.05f * i)
                    .OnComplete((() =>
                {
                    animFxScript.DeactivateEffect();
                    animFxScript.PlayCollisionParticles();

                    // Only the last orb to land undims the board and flags completion; the
                    // isAnimationDone check stops that from running twice.
                    if (--pendingOrbs == 0 && !isAnimationDone)
                    {
                        isAnimationDone = true;
                        TweenUndim();
                    }

                }))
                );
            }

        })));


        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms().Prop("rotation", fishViewObject.transform.rotation).OnStart(() =>
        {

        })));

        combinedSequenceAnimation.Append(HOTween.To(fishViewObject.transform, 0.25f, new TweenParms().Prop("rotation", fishViewObject.transform.rotation).OnStart(() =>
        {
            if (auxiliaryParticleSystem != null)
            {
                auxiliaryParticleSystem.transform.position = fishViewObject.transform.position;
                auxiliaryParticleSystem.Emit(1);
            }

            // Puts the fish back at its parent's origin with a burst at both ends; the OnComplete
            // then restores its scale to 1 over 1.5 seconds.
            fishViewObject.transform.localPosition = Vector3.zero;

            if (auxiliaryParticleSystem != null)
            {
                auxiliaryParticleSystem.transform.position = fishViewObject.transform.position;
                auxiliaryParticleSystem.Emit(1);
            }

        }).OnComplete(() =>
        {
            HOTween.To(fishViewObject.transform, 1.5f, new TweenParms().Prop("localScale", Vector3.one));
        })));

        combinedSequenceAnimation.Play();
    }

    public override void PlaySound()
    {
    }
}
