using UnityEngine;

/// <summary>
/// Base of the PUB targeting systems that are made from the PUB alone: the board size and scene are
/// those of the running game scene (DiggyCubesGameScene.Instance must be set).
/// </summary>
public abstract class DCPubTargetingSystem : DCGachaponTargettingSystem
{
    public DCPubTargetingSystem(DCGachapon pGachapon)
        : base(DiggyCubesGameScene.Instance.BoardWidth, DiggyCubesGameScene.Instance.BoardHeight, DiggyCubesGameScene.Instance, pGachapon)
    {
    }
}
