/*
 * Game-flow state for a boss turn. On entry it plays the boss attack and waits 1.25 seconds;
 * OnUpdate then runs the level's boss ability and picks the next state. Net, Slime and Amoeba drop
 * cages onto random occupied tiles, each flying from the boss to its tile. ShuffleBoard leads to
 * the Shuffle state, and every other ability leads back to waiting for input.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCBossActionState : DCBaseState
{
    BossLevelData.BossAbility bossAbility;
    /// <summary>
    /// While this is true, OnUpdate stays in the current state, which holds the boss action until
    /// the attack delay ends.
    /// </summary>
    bool isAnimating;

    /// <summary>
    /// Created on first use and reused on later boss turns of this state instance.
    /// </summary>
    DCGachaponArbitraryTargetting targeter;
    GameFlow.State previousState;

    public DCBossActionState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId)
        : base(flow, scene, stateId)
    {
    }
        
    public override void OnEnter(GameFlow.State fromState )
    {
        base.OnEnter(fromState );

        previousState = fromState;
        
        var bossDisplay = DiggyCubesGameScene.Instance.BossDisplay;

        if (bossDisplay != null)
        {
            bossDisplay.PlayAttack();
            isAnimating = true;

            DCGameObjectUtils.CreateDelayedAction(1.25f, () =>
            {
                isAnimating = false;
            });
        }
    }

    void ExecuteBossAction()
    {
        if (targeter == null)
        {
            targeter = new DCGachaponArbitraryTargetting(null);
        }

        DCLevelData dcLevelData = gameScene.DCLevelDataProperty;
        // The ability is stored in the field so that OnUpdate can choose the next state after this
        // call returns.
        bossAbility = dcLevelData.bossAbility;

        var bCheck = false;
        if (bossAbility == BossLevelData.BossAbility.Slime ||
            bossAbility == BossLevelData.BossAbility.Net ||
            bossAbility == BossLevelData.BossAbility.Amoeba)
        {
            bCheck = true;
        }

        if (bCheck)
        {
            isAnimating = true;

            ObjectiveId cageObjective = ObjectiveId.None;

            switch (bossAbility)
            {
                case BossLevelData.BossAbility.Slime :
                    cageObjective = ObjectiveId.Slime;
                    break;
                case BossLevelData.BossAbility.Net:
                    cageObjective = ObjectiveId.Net;
                    break;
                case BossLevelData.BossAbility.Amoeba:
                    cageObjective = ObjectiveId.Amoeba;
                    break;
            }

            List<GameTile<Transform>> targetsWithCubes = new List<GameTile<Transform>>();

            int abilityPower = dcLevelData.bossAbilityPower;
            // abilityPower sets how many random tiles with cubes are requested; tiles that already
            // hold a blocker are skipped below, so fewer cages can appear.
            targetsWithCubes = targeter.GetRandomTilesWithCubes(abilityPower);

            for (int i = 0; i < targetsWithCubes.Count; i++)
            {
                GameTile<Transform> gameTile = targetsWithCubes[i];

                DCTile tile = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;

                DCBlocker blocker = BCGameSceneUtility.GetBlocker(gameTile);

                if (blocker != null)
                {
                    // Something's in this spot already
                    continue;
                }

                // A negative index means no cage prefab matches this objective at health 1, and
                // the tile is left alone.
                int cagePrefabIndex = gameScene.GetPrefabIndexOfCage( cageObjective , initialHealth: 1 );

                if (cagePrefabIndex >= 0)
                {
                    Transform cagePrefab = gameScene.obstaclePrefabs[cagePrefabIndex];
                    Vector3 newPosition = new Vector3(gameTile.X, gameTile.Y, 0);

                    Transform spawnedCage = gameScene.spawnCage(cagePrefab, gameTile, newPosition);
                    // Storing the cage in slot 0 is what lets GetBlocker find it on the next line
                    // to start its effect.
                    tile.SetObject(spawnedCage, 0);

                    DCBlocker spawnedBlocker = BCGameSceneUtility.GetBlocker(gameTile);
                    spawnedBlocker.ActivateBossVfxEffect();

                    Vector3 bossPoint = gameScene.BossDisplay.transform.position;
                    bossPoint.z = 0;

                    Vector3 emptyPoint = gameTile.UserData.position;
                    emptyPoint.z = 0;

                    // The cage is placed at the boss with z set to 0, then tweened over 0.5
                    // seconds to the tile's position, where the completion callback turns the
                    // effect off.
                    spawnedCage.position = bossPoint;

                    TweenParms tweenParams = new TweenParms();
                    tweenParams.OnComplete(()=>
                    {
                        spawnedBlocker.DeactivateBossVfxEffect();
                    });

                    switch (bossAbility)
                    {
                        case BossLevelData.BossAbility.Net:
                            tweenParams.Prop("position", emptyPoint);
                            // Net also spins the cage one full turn on z while it travels.
                            tweenParams.Prop("localEulerAngles", new Vector3(0, 0, 360));
                            break;

                        case BossLevelData.BossAbility.Slime:
                            tweenParams.Prop("position", emptyPoint);
                            // Slime and Amoeba cages are registered with their blocker group when
                            // they spawn, before the tween finishes.
                            gameScene.MultiplyingBlockers.AddObstacle(gameTile);
                            break;

                        case BossLevelData.BossAbility.Amoeba:
                            tweenParams.Prop("position", emptyPoint);
                            gameScene.JumpingBlockers.AddObstacle(gameTile);
                            break;

                        default:
                            break;
                    }

                    HOTween.To(spawnedCage, 0.5f, tweenParams);
                }
                else
                {
                    continue;
                }
            }

        }
    }

    public override GameFlow.State OnUpdate()
    {
        if (isAnimating)
        {
            return GetGameFlow().CurrentState;
        }

        ExecuteBossAction();

        // Cage abilities fall to the default branch and return to waiting for user input.
        switch (bossAbility)
        {
            case BossLevelData.BossAbility.None:
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);

            case BossLevelData.BossAbility.ShuffleBoard:
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.Shuffle);

            default:
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
        }
    }
}
