using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class DCGachaponArbitraryTargetting : DCGachaponTargettingSystem
{
    public DCGachaponArbitraryTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)  
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
    {
    }

    // On the running game scene; the gachapon may be null when only GetRandomTilesWithCubes is used.
    public DCGachaponArbitraryTargetting(DCGachapon pGachapon)
        : this(DiggyCubesGameScene.Instance.BoardWidth, DiggyCubesGameScene.Instance.BoardHeight, DiggyCubesGameScene.Instance, pGachapon)
    {
    }

    // Up to pCount tiles in random order that are not blank and hold a cube.
    public List<GameTile<Transform>> GetRandomTilesWithCubes(int pCount)
    {
        List<GameTile<Transform>> tiles = new List<GameTile<Transform>>();
        InitializeRandomIndexers();
        Shuffle(xyValues);

        for (int i = 0; i < xyValues.Count && tiles.Count < pCount; i++)
        {
            GameTile<Transform> tile = dcGameScene.DCGameBoardProperty[(int) xyValues[i].x, (int) xyValues[i].y];
            if (IsTileBlank(tile) || GameScene.GetCubeFromGameTile(tile, GameScene.TILE_LAYER_CUBE) == null)
                continue;

            tiles.Add(tile);
        }

        return tiles;
    }

    bool IsTileBlank(GameTile<Transform> tile)
    {
        DCTile dcTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;
        return dcTile == null || dcTile.IsBlank;
    }

    protected override void FindRandomTargets()
    {
        Shuffle(xyValues);

        for (int i = 0; i < xyValues.Count; i++)
        {
            GameTile<Transform> tile = dcGameScene.DCGameBoardProperty[(int) xyValues[i].x, (int) xyValues[i].y];

            bool tileChecked = true;

            tileChecked = gachapon.CategoryCheckThisTilePlease(tile);

            if (tileChecked)
            {
                gachapon.targets.Add(tile);

                if (gachapon.targets.Count >= numberOfTargets)
                    break;
            }
        }
    }

    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        gachapon.targets = new List<GameTile<Transform>>();

        bool selectedTileCheck = gachapon.CategoryCheckThisTilePlease(selectedTile);
        if (selectedTileCheck)
        {
            gachapon.targets.Add(selectedTile);
        }
        else
        {
            dcGameScene.ResetPickedTile();
        }
    }
}
