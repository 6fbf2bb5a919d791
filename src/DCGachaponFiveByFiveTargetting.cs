/*
 * Targets a 5 by 5 square of tiles. The overridden indexer setup lists candidate centres that skip
 * the outermost ring of the board. The random path shuffles them and takes the first centre whose
 * tile passes the gachapon's category check. The selected-tile path then rebuilds targets from
 * every on-board tile of the square around that centre that also passes the check, dropping parts
 * that fall off the board rather than clamping them.
 */
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class DCGachaponFiveByFiveTargetting : DCGachaponTargettingSystem
{
    public DCGachaponFiveByFiveTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)  
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
    {
        
    }

    // for the 2nd generation, this can be shared between many!
    // for bomb, fx1 is mapped to using this. (all 2nd generation and all 1st generation gachapon).

    // before this, the gachapon target calculation and target "AI" thing is placed in gachapon class, but now it's separated this way
    // so more generic and easy to update and easy to use and multiple variation available.
    protected override void FindRandomTargets()
    {
        // Get random tile from yy and xx
        Shuffle(xyValues);

        // If no shuffled centre passes the check, nothing is called and gachapon.targets keeps
        // whatever it held before.
        for (int i = 0; i < xyValues.Count; i++)
        {
            GameTile<Transform> tile = dcGameScene.DCGameBoardProperty[(int) xyValues[i].x, (int) xyValues[i].y];

            bool cleared = gachapon.CategoryCheckThisTilePlease(tile);

            if (cleared)
            {
                IdentifyTargetsFromSelectedTile(tile);

                break;
            }
        }
    }

    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        // Targets are replaced, not appended, so each call describes only the square around
        // selectedTile.
        gachapon.targets = new List<GameTile<Transform>>();

        List<Vector2> targettedXyValues = new List<Vector2>();

        // The 25 offsets run row by row from (-2,-2) to (+2,+2), which fixes the order tiles enter
        // targets; the centre at (0,0) goes through the category check again like any other cell.
        targettedXyValues.Add(new Vector2(selectedTile.X - 2, selectedTile.Y - 2));
        targettedXyValues.Add(new Vector2(selectedTile.X - 1, selectedTile.Y - 2));
        targettedXyValues.Add(new Vector2(selectedTile.X + 0, selectedTile.Y - 2));
        targettedXyValues.Add(new Vector2(selectedTile.X + 1, selectedTile.Y - 2));
        targettedXyValues.Add(new Vector2(selectedTile.X + 2, selectedTile.Y - 2));

        targettedXyValues.Add(new Vector2(selectedTile.X - 2, selectedTile.Y - 1));
        targettedXyValues.Add(new Vector2(selectedTile.X - 1, selectedTile.Y - 1));
        targettedXyValues.Add(new Vector2(selectedTile.X + 0, selectedTile.Y - 1));
        targettedXyValues.Add(new Vector2(selectedTile.X + 1, selectedTile.Y - 1));
        targettedXyValues.Add(new Vector2(selectedTile.X + 2, selectedTile.Y - 1));

        targettedXyValues.Add(new Vector2(selectedTile.X - 2, selectedTile.Y + 0));
        targettedXyValues.Add(new Vector2(selectedTile.X - 1, selectedTile.Y + 0));
        targettedXyValues.Add(new Vector2(selectedTile.X + 0, selectedTile.Y + 0));
        targettedXyValues.Add(new Vector2(selectedTile.X + 1, selectedTile.Y + 0));
        targettedXyValues.Add(new Vector2(selectedTile.X + 2, selectedTile.Y + 0));

        targettedXyValues.Add(new Vector2(selectedTile.X - 2, selectedTile.Y + 1));
        targettedXyValues.Add(new Vector2(selectedTile.X - 1, selectedTile.Y + 1));
        targettedXyValues.Add(new Vector2(selectedTile.X + 0, selectedTile.Y + 1));
        targettedXyValues.Add(new Vector2(selectedTile.X + 1, selectedTile.Y + 1));
        targettedXyValues.Add(new Vector2(selectedTile.X + 2, selectedTile.Y + 1));

        targettedXyValues.Add(new Vector2(selectedTile.X - 2, selectedTile.Y + 2));
        targettedXyValues.Add(new Vector2(selectedTile.X - 1, selectedTile.Y + 2));
        targettedXyValues.Add(new Vector2(selectedTile.X + 0, selectedTile.Y + 2));
        targettedXyValues.Add(new Vector2(selectedTile.X + 1, selectedTile.Y + 2));
        targettedXyValues.Add(new Vector2(selectedTile.X + 2, selectedTile.Y + 2));

        // Off-board cells are skipped; for a centre at (1,1) on an 8 by 8 board only x 0 to 3 and
        // y 0 to 3 survive, so 16 of the 25 cells are checked.
        for (int i = 0; i < targettedXyValues.Count; i++)
        {
            // ignore OOB cases, don't even cap them to minimum or maximum, just ignore them.
            if (targettedXyValues[i].y < 0 || targettedXyValues[i].y >= dcGameScene.BoardHeight ||
                targettedXyValues[i].x < 0 || targettedXyValues[i].x >= dcGameScene.BoardWidth)
                continue;

            // Coordinates are stored as Vector2 floats and cast back to int for indexing only
            // after the bounds test.
            GameTile<Transform> tile = dcGameScene.DCGameBoardProperty[(int)targettedXyValues[i].x, (int)targettedXyValues[i].y];

            bool cleared = gachapon.CategoryCheckThisTilePlease(tile);

            if (cleared)
                gachapon.targets.Add(tile);
        }
    }

    protected override void InitializeRandomIndexers()
    {
        // Centres exclude only the border: with BoardWidth 7 the x list is 1 to 5, and xyValues
        // holds (BoardWidth-2)*(BoardHeight-2) points; a board narrower than 3 gives empty lists,
        // leaving the random path nothing to pick.
        xValues = new List<int>();
        yValues = new List<int>();
        xyValues = new List<Vector2>();

        for (int i = 1; i < dcGameScene.BoardWidth - 1; i++)
        {
            xValues.Add(i);
        }

        for (int i = 1; i < dcGameScene.BoardHeight - 1; i++)
        {
            yValues.Add(i);
        }

        for (int xx = 1; xx < dcGameScene.BoardWidth - 1; xx++)
        {
            for (int yy = 1; yy < dcGameScene.BoardHeight - 1; yy++)
            {
                xyValues.Add(new Vector2(xx, yy));
            }
        }
    }
}
