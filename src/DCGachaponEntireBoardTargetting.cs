using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class DCGachaponEntireBoardTargetting : DCGachaponTargettingSystem
{
    public DCGachaponEntireBoardTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)  
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
    {
        gachapon.targets = new List<GameTile<Transform>>();
    }

    protected override void FindRandomTargets()
    {
        // same thing, ANY tile is fine to be passed, since this is Entire Board Targetting
        IdentifyTargetsFromSelectedTile(null);
    }

    // this already mean "entire board targetting", this is already arranged to be only separated from the actual requested checks
    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        // Only ONE execution allow!
        if (gachapon.targets.Count > 0)
            return;

        for (int xx = 0; xx < dcGameScene.BoardWidth; xx++)
        {
            for (int yy = 0; yy < dcGameScene.BoardHeight; yy++)
            {
                GameTile<Transform> tile = dcGameScene.DCGameBoardProperty[xx, yy];
                bool checkResult = gachapon.CategoryCheckThisTilePlease(tile);

                if (checkResult)
                {
                    gachapon.targets.Add(tile);
                }
            }
        }
    }

    protected override void InitializeRandomIndexers()
    {
        
    }
}
