/*
 * Classifies gachapon actions by what they may affect: obstacles, tiles or cubes. One action can
 * pass several checks; for example, CollectTilesCubesAndObstaclesPlusMove passes all three.
 * DestroyAllObstacles passes only the obstacle check. An action not listed in a predicate returns
 * false from it.
 */
using UnityEngine;

public class PUBTargetCondition
{

    public static bool TargetObstacles(GachaponAction action)
    {
        return action == GachaponAction.CollectObstacles ||
            action == GachaponAction.CollectTilesCubesAndObstacles ||
                action == GachaponAction.CollectTilesCubesAndObstacles ||
                    action == GachaponAction.CollectTilesCubesAndObstaclesPlusMove ||
                         action == GachaponAction.DestroyAllObstacles;
    }

    public static bool TargetTiles(GachaponAction action)
    {
        return action == GachaponAction.CollectTiles ||
            action == GachaponAction.CollectTilesAndCubes ||
                action == GachaponAction.CollectTilesCubesAndObstacles ||
                     action == GachaponAction.CollectTilesCubesAndObstaclesPlusMove;
    }

    public static bool TargetCubes(GachaponAction action)
    {
        return action == GachaponAction.CollectCubes ||
                action == GachaponAction.CollectTilesAndCubes ||
                    action == GachaponAction.CollectTilesCubesAndObstacles ||
                           action == GachaponAction.CollectAllCubesOfSameType ||
                                action == GachaponAction.TransformToRandomBombAndCollect ||
                                    action == GachaponAction.TransformToRandomLineBombAndCollect ||
                                        action == GachaponAction.CollectTilesCubesAndObstaclesPlusMove;
    }
}
