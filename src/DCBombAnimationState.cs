/*
 * Plays the bomb chain taken from the DetermineRemovables state under a dimmed screen. Each
 * sequence in its BombSequence detonates half a second after the one before, and the flow moves to
 * ClearRemovables once a total time computed on entry has passed. OnEnter starts one coroutine per
 * bomb tile and sizes that wait, and OnUpdate counts it down. OnExit fades the dimmer out and
 * deactivates it after a short coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DCBombAnimationState : DCBaseState
{
    public DCBombAnimationState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
    {
    }

    /// <summary>
    /// Gap in seconds between consecutive sequences, also trimmed from each bomb's explosion time
    /// when sizing the wait.
    /// </summary>
    const float CHAIN_EFFECT_DELAY = 0.5f;

    float timer = 0;
    float longestTime = 0;
    float totalExplosionTime = 0;
    DCDetermineRemovables determiner = null;
    DCPreDetermineCollections preCollection = null;
    int chainCount = 0;
    private Coroutine dimOutCoroutine;

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);
        timer = 0;
        chainCount = 0;

        if (determiner == null)
        {
            determiner = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables) as DCDetermineRemovables;
        }

        if (preCollection == null)
        {
            preCollection = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.PreDetermineCollection) as DCPreDetermineCollections;
        }

        if (determiner.BombSequence != null && determiner.BombSequence.Count > 0)
        {

            // A fade-out coroutine left by a recent exit would otherwise switch the dimmer off
            // half a second later, in the middle of this chain.
            if (dimOutCoroutine != null)
            {
                gameScene.StopCoroutine(dimOutCoroutine);
            }

            gameScene.DimmerObject.SetActive(true);
            gameScene.DimmerAnimation.Play("vfxToksIn");

            chainCount = determiner.BombSequence.Count;
            totalExplosionTime = chainCount * CHAIN_EFFECT_DELAY;

            float normalTimeFromSeq = totalExplosionTime;

            // Unity runs each DelayBomb coroutine up to its first yield inside StartCoroutine, so
            // longestTime already holds this sequence's longest trimmed explosion time when
            // tempTime is computed.
            for (int z = 0; z < determiner.BombSequence.Count; ++z)
            {
                List<GameTile<Transform>> seq = determiner.BombSequence[z];
                longestTime = 0;

                foreach (var tile in seq)
                {
                    gameScene.StartCoroutine(DelayBomb(tile, z * CHAIN_EFFECT_DELAY));
                }

                float tempTime = longestTime + (z * CHAIN_EFFECT_DELAY);

                // Example: three sequences give a base of 1.5 s. A bomb in sequence 2 with a 2.0 s
                // explosion gives 1.5 + 1.0 = 2.5 s, which replaces the base, so the final wait is
                // 2.5 + 0.5 + 0.5 = 3.5 s; without such an overrun it is 1.5 + 1.0 = 2.5 s.
                if (tempTime > totalExplosionTime && normalTimeFromSeq < tempTime)
                {
                    normalTimeFromSeq = tempTime;
                }
            }

            totalExplosionTime = normalTimeFromSeq + CHAIN_EFFECT_DELAY + CHAIN_EFFECT_DELAY;
        }
    }

    IEnumerator DelayBomb(GameTile<Transform> gameTile, float delay)
    {
        var bomb = determiner.GetBombFromTile(gameTile);

        // A tile with no bomb neither explodes nor affects the timing.
        if (bomb != null)
        {
            float time = bomb.GetMaxExplosionTime();
            if (time > CHAIN_EFFECT_DELAY)
            {
                time -= CHAIN_EFFECT_DELAY;
            }
            else
            {
                time = 0;
            }

            if (time > longestTime)
            {
                longestTime = time;
            }

            yield return new WaitForSeconds(delay);
            bomb.ExplosionEffect(this.preCollection);
        }
    }

    public override GameFlow.State OnUpdate()
    {
        // With no bomb sequence, chainCount stays 0 from OnEnter and the flow leaves on the first
        // update.
        if (chainCount > 0)
        {
            timer += Time.deltaTime;

            if (timer >= totalExplosionTime)
            {
                timer = 0;
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.ClearRemovables);
            }
        }
        else
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.ClearRemovables);

        return GetGameFlow().CurrentState;
    }

    public override void OnExit()
    {
        totalExplosionTime = 0;
        DiggyCubesGameScene.Instance.SuperBombVFX.gameObject.SetActive(false);
        gameScene.DimmerAnimation.Play("vfxToksOut");
        // The handle is kept so the next OnEnter can stop this coroutine before dimming again.
        dimOutCoroutine = gameScene.StartCoroutine(DisableDim());
        base.OnExit();
    }

    IEnumerator DisableDim() {
        yield return new WaitForSeconds(0.5f);
        gameScene.DimmerObject.SetActive(false);
    }

    public override void Dispose()
    {
        determiner = null;
        base.Dispose();
    }
}
