/*
 * Declares a targeting variant whose random search and selected-tile search are both empty, so
 * neither call changes gachapon.targets; the constructor only forwards to the base.
 */
using Holoville.HOTween;
using UnityEngine;

public class DCGachaponCubeClusterTargetting : DCGachaponTargettingSystem
{
    
    public DCGachaponCubeClusterTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)  
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
    {
        
    }

    protected override void FindRandomTargets()
    {
        
    }

    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {

    }
}
