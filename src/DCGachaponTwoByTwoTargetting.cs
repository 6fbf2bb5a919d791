/*
 * Picks a 2x2 block of board tiles as a gachapon's targets, anchored at a tile and extending one
 * column right and one row further. The anchor is either random or taken from a board world
 * position. Random anchors come from xyValues, built by InitializeRandomIndexers and shuffled on
 * each random pick. The accepted tiles are written to gachapon.targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponTwoByTwoTargetting : DCGachaponTargettingSystem
{
    public DCGachaponTwoByTwoTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
    {

    }

    /// <summary>
    /// Only the anchor tile is category-checked here. If no candidate passes, the loop ends without
    /// break and gachapon.targets is left as it was.
    /// </summary>
    protected override void FindRandomTargets()
    {
        Shuffle(xyValues);

        for (int i = 0; i < xyValues.Count; i++)
        {
            GameTile<Transform> selectedTile = dcGameScene.DCGameBoardProperty[(int)xyValues[i].x, (int)xyValues[i].y];
            bool canAffect = gachapon.CategoryCheckThisTilePlease(selectedTile);
            if (canAffect)
            {
                IdentifyTargetsFromSelectedTile(selectedTile);
                break;
            }
        }
    }

    /// <summary>
    /// Columns follow rounded world x, and rows follow negated world y after removing BoardYOffset.
    /// The fractional offsets choose which of the four blocks around the tile holds the point. For
    /// x = 2.8, the column rounds to 3 and (3.3 % 1) = 0.3 &lt; 0.5, so the anchor moves to column
    /// 2 and the block spans columns 2 and 3.
    /// </summary>
    public override void FindTargetsFromBoardWorldPosition(Vector3 boardWorldPos)
    {
        int tileCenterX = Mathf.RoundToInt(boardWorldPos.x);
        int tileCenterY = -Mathf.RoundToInt(boardWorldPos.y - DiggyCubesGameScene.Instance.BoardYOffset);

        float offsetFromCenterX = Mathf.Abs((boardWorldPos.x + 0.5f) % 1);
        float offsetFromCenterY = Mathf.Abs((boardWorldPos.y + 0.05f) % 1);

        // Vertical offsets just below 0.03 are treated as 0.51, so the point counts as the upper
        // half and the row is kept.
        if (offsetFromCenterY < 0.03f)
        {
            offsetFromCenterY = 0.51f;
        }

        Debug.Log(offsetFromCenterX + ", " + offsetFromCenterY);

        // In each branch Clamp keeps the anchor inside the board after the shift of minus one.
        if (offsetFromCenterX < 0.5f && offsetFromCenterY >= 0.5f)
        {
            tileCenterX = Mathf.Clamp(tileCenterX-1, 0, dcGameScene.BoardWidth - 1);
            tileCenterY = Mathf.Clamp(tileCenterY, 0, dcGameScene.BoardHeight - 1);
        }
        else if (offsetFromCenterX >= 0.5f && offsetFromCenterY >= 0.5f)
        {
            tileCenterX = Mathf.Clamp(tileCenterX, 0, dcGameScene.BoardWidth - 1);
            tileCenterY = Mathf.Clamp(tileCenterY, 0, dcGameScene.BoardHeight - 1);
        }
        else if (offsetFromCenterX < 0.5f && offsetFromCenterY < 0.5f)
        {
            tileCenterX = Mathf.Clamp(tileCenterX - 1, 0, dcGameScene.BoardWidth - 1);
            tileCenterY = Mathf.Clamp(tileCenterY - 1, 0, dcGameScene.BoardHeight - 1);
        }
        else if (offsetFromCenterX >= 0.5f && offsetFromCenterY < 0.5f)
        {
            tileCenterX = Mathf.Clamp(tileCenterX, 0, dcGameScene.BoardWidth - 1);
            tileCenterY = Mathf.Clamp(tileCenterY - 1, 0, dcGameScene.BoardHeight - 1);
        }

        GameTile<Transform> selectedTile = DiggyCubesGameScene.Instance.DCGameBoardProperty[tileCenterX, tileCenterY];

        gachapon.TargetSystem.FindTargetsFromSelectedTile(selectedTile);
    }

    /// <summary>
    /// Each call replaces gachapon.targets with a new list. Cells beyond the board edge are skipped
    /// and every remaining cell is category-checked on its own, so the result holds zero to four
    /// tiles.
    /// </summary>
    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        gachapon.targets = new List<GameTile<Transform>>();

        List<Vector2> targetList = new List<Vector2>();

        targetList.Add(new Vector2(selectedTile.X, selectedTile.Y));
        targetList.Add(new Vector2(selectedTile.X + 1, selectedTile.Y));
        targetList.Add(new Vector2(selectedTile.X, selectedTile.Y + 1));
        targetList.Add(new Vector2(selectedTile.X + 1, selectedTile.Y + 1));

        //adding the tiles
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i].y < 0 || targetList[i].y >= dcGameScene.BoardHeight || targetList[i].x < 0 || targetList[i].x >= dcGameScene.BoardWidth)
                continue;

            GameTile<Transform> tileTarget = dcGameScene.DCGameBoardProperty[(int)targetList[i].x, (int)targetList[i].y];
            bool canAffect = gachapon.CategoryCheckThisTilePlease(tileTarget);

            if (canAffect)
                gachapon.targets.Add(tileTarget);
        }
    }

    /// <summary>
    /// The outer row and column are left out, so x runs 1..BoardWidth-2; on a width-8 board that is
    /// 1..6, keeping X+1 inside the board. A board three or fewer tiles wide yields no candidates.
    /// </summary>
    protected override void InitializeRandomIndexers()
    {
        xValues = new List<int>();
        yValues = new List<int>();
        xyValues = new List<Vector2>();

        for (int x = 1; x < dcGameScene.BoardWidth - 1; x++)
            xValues.Add(x);

        for (int y = 1; y < dcGameScene.BoardHeight - 1; y++)
            yValues.Add(y);

        for (int x = 1; x < dcGameScene.BoardWidth - 1; x++)
        {
            for (int y = 1; y < dcGameScene.BoardHeight - 1; y++)
            {
                xyValues.Add(new Vector2(x, y));
            }
        }
    }
}
