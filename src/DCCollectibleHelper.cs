using System;
using UnityEngine;

public class DCCollectibleHelper : MonoBehaviour {
    private DiggyCubesGameScene gameScene;

    public void SetupCollectibleHelper(DiggyCubesGameScene gameScene) {
        this.gameScene = gameScene;
    }

    void OnDestroy() {
        gameScene = null;
    }

    public void TrackCollectionOfTileWithCube(Cube cube) {
        int statIndex = gameScene.GetStatIndex(cube);
        gameScene.DCGameStats.TrackStat(statIndex, 1);
    }

    public bool CollectAsObjectiveTileFromBombBlast(GameTile<Transform> gameTile, ref int accumulatedScore) {
        //1. Check if the gametile is obscured by a blocker.
        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);

        if (blocker != null) {
            return false;
        }

        //1.5 Check if the tile was already collected
        Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
        DCTile dcTile = tile as DCTile;

        if (dcTile == null || dcTile.Level == 0) {
            return false;
        }

        //1.6 Check if the tile collects on blast
        if (!dcTile.CollectOnBlast) {
            return false;
        }

        //2. Decrement the level of the tile first
        dcTile.Collect();

        //3. Add the append object score
        accumulatedScore += dcTile.ScorePerLevel;
        int totalScore = dcTile.ScorePerLevel;

        //4. Check if objective or not
        if (dcTile.Level == 0) {
            gameScene.DCGameStats.TrackTileObjectives(dcTile.ObjectiveIdProperty.ToString(), 1);

            //5 Add the score of the normal breakable bonus
            if (dcTile is DCBreakableTile) {
                DCBreakableTile breakableTile = dcTile as DCBreakableTile;
                if (breakableTile.bonusScoreOnFullBreak > 0) {
                    //5.a.i Only add the bonus score if the tile is on a breakable which is fully broken
                    accumulatedScore += breakableTile.bonusScoreOnFullBreak;
                    totalScore += breakableTile.bonusScoreOnFullBreak;
                }

                //5.a.ii
                if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(dcTile.ObjectiveIdProperty.ToString())) {
                    gameScene.UGuiHUD.PlaySwimToHudAnimation(dcTile.transform.position, dcTile.gameObject, false, () => {
                        gameScene.UGuiHUD.UpdateObjectives();
                    });
                } else {
                    gameScene.UGuiHUD.UpdateObjectives();
                }
            }
        }

        return true;
    }

    public bool CollectAsObjectiveTileFromClusterRadius(Tile tile, GameTile<Transform> gameTile, ref int accumulatedScore) {
        DCTile dcTile = tile as DCTile;

        if (dcTile == null || dcTile.Level == 0) {
            return false;
        }

        //1.5 Check if the tile collects on radius
        if (!dcTile.CollectOnRadius) {
            return false;
        }

        //2. Play the gameobject animation
        dcTile.PlayCollectionGameObjectAnimation();

        //3. Decrement the level of the tile
        dcTile.Collect();

        //4. Add the append object score
        accumulatedScore += dcTile.ScorePerLevel;
        int totalScore = dcTile.ScorePerLevel;

        //5. Check if objective or not
        if (dcTile.Level == 0) {
            gameScene.DCGameStats.TrackTileObjectives(dcTile.ObjectiveIdProperty.ToString(), 1);

            //6 Add the score of the normal breakable bonus
            if (dcTile is DCBreakableTile) {
                DCBreakableTile breakableTile = dcTile as DCBreakableTile;
                if (breakableTile.bonusScoreOnFullBreak > 0) {
                    //6.a.i Only add the bonus score if the tile is on a breakable which is fully broken
                    accumulatedScore += breakableTile.bonusScoreOnFullBreak;
                    totalScore += breakableTile.bonusScoreOnFullBreak;
                }

                //6.a.ii
                if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(dcTile.ObjectiveIdProperty.ToString())) {
                    gameScene.UGuiHUD.PlaySwimToHudAnimation(dcTile.transform.position, dcTile.gameObject, false, () => {
                        gameScene.UGuiHUD.UpdateObjectives();
                    });
                } else {
                    gameScene.UGuiHUD.UpdateObjectives();
                }
            }
        }

        return true;

    }

    public bool CollectTileGachaponStyle(GameTile<Transform> pGameTile, ref int accumulatedScore) {
        var tileToCollect = GameScene.GetTileFromObject(pGameTile.UserData);
        var dcTileToCollect = tileToCollect as DCTile;

        if (dcTileToCollect == null || dcTileToCollect.Level == 0)
            return false;

        dcTileToCollect.PlayCollectionGameObjectAnimation();
        dcTileToCollect.Collect();
        accumulatedScore += dcTileToCollect.ScorePerLevel;
        
        if (dcTileToCollect.Level == 0) {
            gameScene.DCGameStats.TrackTileObjectives(dcTileToCollect.ObjectiveIdProperty.ToString(), 1);

            if (dcTileToCollect is DCBreakableTile) {
                DCBreakableTile breakableTile = dcTileToCollect as DCBreakableTile;
                if (breakableTile.bonusScoreOnFullBreak > 0)
                {
                    //5.a.i Only add the bonus score if the tile is on a breakable which is fully broken
                    accumulatedScore += breakableTile.bonusScoreOnFullBreak;
                    int totalScore = breakableTile.bonusScoreOnFullBreak + dcTileToCollect.ScorePerLevel;
                } 

                if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(dcTileToCollect.ObjectiveIdProperty.ToString()) && !dcTileToCollect.didAnimateToHud) {
                    dcTileToCollect.didAnimateToHud = true;
                    gameScene.UGuiHUD.PlaySwimToHudAnimation(dcTileToCollect.transform.position, dcTileToCollect.gameObject, false, () => {
                        gameScene.UGuiHUD.UpdateObjectives();
                    });
                } else {
                    gameScene.UGuiHUD.UpdateObjectives();
                }
            }
        }

        return true;
    }

    public bool CollectAsObjectiveTileFromMatch(Tile tile, ref int accumulatedScore) {
        DCTile dcTile = tile as DCTile;

        if (dcTile == null || dcTile.Level == 0) {
            return false;
        }

        //1.5 Check if the tile collects on combine
        if (!dcTile.CollectOnCombine) {
            return false;
        }

        //2. Play the gameobject animation
        dcTile.PlayCollectionGameObjectAnimation();

        //3. Decrement the level of the tile
        dcTile.Collect();

        //4. Add the append object score
        accumulatedScore += dcTile.ScorePerLevel;

        //5. Check if objective or not
        if (dcTile.Level == 0) {
            gameScene.DCGameStats.TrackTileObjectives(dcTile.ObjectiveIdProperty.ToString(), 1);

            //6 Add the score of the normal breakable bonus
            if (dcTile is DCBreakableTile) {
                DCBreakableTile breakableTile = dcTile as DCBreakableTile;
                if (breakableTile.bonusScoreOnFullBreak > 0) {
                    //6.a.i Only add the bonus score if the tile is on a breakable which is fully broken
                    accumulatedScore += breakableTile.bonusScoreOnFullBreak;
                    int totalScore = breakableTile.bonusScoreOnFullBreak + dcTile.ScorePerLevel;
                }

                //6.a.ii
                if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(dcTile.ObjectiveIdProperty.ToString())) {
                    gameScene.UGuiHUD.PlaySwimToHudAnimation(dcTile.transform.position, dcTile.gameObject, false, () => {
                        gameScene.UGuiHUD.UpdateObjectives();
                    });
                } else {
                    gameScene.UGuiHUD.UpdateObjectives();
                }
            }


        }

        return true;
    }

    public bool IsCubeAnObjective(DCCube dcCube) {
        return gameScene.levelData.collectCubesObjectives[gameScene.GetPrefabIndexOfCubeType(dcCube.Type)] > 0;
    }



    public static bool IsSameOrSubclass(Type potentialBase, Type potentialDescendant) {
        return potentialDescendant.IsSubclassOf(potentialBase) || potentialDescendant == potentialBase;
    }
}
