/*
 * Static helpers that resolve a GameTile to what it holds: the cube in slot 1, the blocker in slot
 * 0, or the tile cast to a requested type. Each returns null for a null tile or a mismatch.
 * GetRandomCommonCubeType instead reads the current level's drop chances to pick a random ordinary
 * cube type.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


//This class contains utility functions that retrieve more adequately resolved information
public class BCGameSceneUtility
{
    public BCGameSceneUtility()
    { 
    }

    public static DCCube GetDCCube(GameTile<Transform> gameTile)
    {
        if (gameTile == null)
        {
            return null;
        }

        DCCube cube = GameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
        return cube;
    }

    public static T GetTileWithType<T>(GameTile<Transform> gameTile) 
        where T : Tile
    {
        if (gameTile == null)
        {
            return null;
        }

        Tile tile = GameScene.GetTileFromObject(gameTile.UserData);

        // A null tile also fails the is test, so it yields null just like a tile of another type.
        if (tile is T)
        {
            T tileWithType = (T)tile;
            return tileWithType;
        }
        else
        {
            return null;
        }

    }

    

    public static DCBlocker GetBlocker(GameTile<Transform> gameTile)
    {
        if (gameTile == null)
        {
            return null;
        }

        DCBlocker blocker = GameScene.GetCubeFromGameTile(gameTile, 0) as DCBlocker;
        return blocker;
    }

    public static bool IsTargetTrappedInCage( GameTile<Transform> gameTile )
    {
        return ( GetBlocker(gameTile) != null );
    }

    public static int GetRandomCommonCubeType(List<int> exclude = null)
    {
        DiggyCubesGameScene.DCLevelData dcLevelData = DiggyCubesGameScene.Instance.DCLevelDataProperty;
        List<int> possibleTypes = new List<int>();

        // Only whether a drop chance is above zero matters; its size does not weight the pick.
        // Example: chances {0, 5, 3}, where prefab 1 has type 2 and prefab 2 is an item, give the
        // list {2}, so 2 is returned.
        for (int i = 0; i < dcLevelData.cubesDropChance.Length; i++)
        {
            int freq = dcLevelData.cubesDropChance[i];

            if (freq > 0)
            {
                DCCube currentCube = DiggyCubesGameScene.Instance.GetCubePrefab(i);

                if (currentCube != null)
                {
                    if (exclude != null && exclude.Contains(currentCube.Type))
                    { continue; }

                    if (currentCube.IsAnItem)
                    {  continue; }

                    if (currentCube.Type == 14
                        || currentCube.Type == 8
                        || currentCube.Type == 9
                        || currentCube.Type == 10)
                    {
                        continue;
                    }

                    possibleTypes.Add(currentCube.Type);
                }//    end if
            }//    end if
        }//    end for loop

        // This fallback applies when every prefab is filtered out, including when the drop table
        // is empty.
        if (possibleTypes.Count == 0)
        {
            return 1;
        }//   end if


        int randomIndex = UnityEngine.Random.Range(0, possibleTypes.Count);
        return possibleTypes[randomIndex];
    }//    end of GetRandomCommonCubeType method

}//    end of BCGameSceneUtility class
