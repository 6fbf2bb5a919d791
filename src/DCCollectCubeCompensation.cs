using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DCCollectCubeCompensation : DCBaseState
{
    private const float delayPerConversion = 0.25f;

    private List<GameTile<Transform>> cubesToCollect;
    private int collectedSinceEnter;
    private int delayedCollection;
    private float timer;

    public List<GameTile<Transform>> CubesToCollect { get { return cubesToCollect; } }

    public DCCollectCubeCompensation (DiggyCubesFlow flow, DiggyCubesGameScene gameScene, DiggyCubesFlow.GameState state) : base(flow, gameScene, state)
    {
    }

    public override void OnEnter (GameFlow.State fromState)
    {
        base.OnEnter (fromState);

        collectedSinceEnter = delayedCollection = 0;
        timer = 0;
        cubesToCollect = new List<GameTile<Transform>>();
    }

    public override GameFlow.State OnUpdate ()
    {
        //if conversion has reached maximum, check if all delayed conversions are done; if not, return
        if(cubesToCollect == null || (collectedSinceEnter == GameConstants.MAX_CONVERSION_BEFORE_DETONATION && delayedCollection < collectedSinceEnter))
        {
            return GetGameFlow().CurrentState;
        }

        //if there are no moves left or we have reached the maximum for conversions, determine removables
        if((gameScene.GetRemainingMoves() == 0 && delayedCollection == collectedSinceEnter) || delayedCollection == GameConstants.MAX_CONVERSION_BEFORE_DETONATION)
        {
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
        }


        //try to convert move to bomb
        if(collectedSinceEnter < GameConstants.MAX_CONVERSION_BEFORE_DETONATION && gameScene.GetRemainingMoves() > 0)
        {
            timer += Time.deltaTime;
            if(timer >= delayPerConversion)
            {
                //start coroutine to convert move to a random unoccupied tile
                timer = 0;
                gameScene.StartCoroutine(DelayCubeCollection());
            }
        }
        return GetGameFlow().CurrentState;
    }

    private IEnumerator DelayCubeCollection()
    {
        GameTile<Transform> randomTile = null;

        // with no unselected cube left outside a blocker, the batch ends with the collections already under way
        bool cubeLeft = false;
        foreach(GameTile<Transform> tile in gameScene.DCGameBoardProperty.AllTilesByRow())
        {
            cubeLeft |= !cubesToCollect.Contains(tile) && GameScene.GetCubeFromGameTile(tile, GameTileLayer.Cube) as DCCube != null && DiggyCubesGameScene.GetBlockerFromGameTile(tile) == null;
        }
        if(!cubeLeft)
        {
            delayedCollection += GameConstants.MAX_CONVERSION_BEFORE_DETONATION - collectedSinceEnter;
            collectedSinceEnter = GameConstants.MAX_CONVERSION_BEFORE_DETONATION;
            yield break;
        }

        while(randomTile == null)
        {
            randomTile = gameScene.DCGameBoardProperty.GetRandomTile();

            if(randomTile != null)
            {
                // if we've already selected this tile before, try again
                if(cubesToCollect.Contains(randomTile))
                {
                    randomTile = null;
                }
                else
                {
                    //check to see if tile has a cube - if it doesn't have one, try again
                    DCCube cube = GameScene.GetCubeFromGameTile(randomTile, GameTileLayer.Cube) as DCCube;
                    if(cube == null)
                    {
                        randomTile = null;
                    }
                    //check if there is a blocker; if there is one, try again
                    else if(DiggyCubesGameScene.GetBlockerFromGameTile(randomTile) != null)
                    {
                        randomTile = null;
                    }
                }
            }
        }

        collectedSinceEnter++;
        cubesToCollect.Add(randomTile);

        Vector3 worldToScreen = gameScene.MainCamera.WorldToScreenPoint(randomTile.UserData.position);    
        Vector3 screenToWorld = gameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(worldToScreen);
        
        gameScene.UGuiHUD.ShootMovesProjectile(screenToWorld,1, null);
        gameScene.DCGameStats.TrackMove();

        int currentMove = gameScene.GetRemainingMoves();
        yield return new WaitForSeconds(1);

        DCSoundManager.GetInstance().PlaySfx("CubeBomb_FallandBump", false, 0);
        ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.BombSpawn, (int)randomTile.UserData.localPosition.x, (int)randomTile.UserData.localPosition.y, gameScene.BoardYOffset);

        gameScene.DCGameStats.TrackScore(GameConstants.CONVERT_MOVE_PTS);
        gameScene.UGuiHUD.AnimateScore (randomTile.UserData.position, GameConstants.CONVERT_MOVE_PTS.ToString ());
        UIDataManager.Instance.ChangeValue("MoveConstraint", "" + currentMove);
        gameScene.UGuiHUD.UpdateScore(gameScene.DCGameStats.Score);

        yield return new WaitForSeconds(delayPerConversion);

        delayedCollection++;
    }
}
