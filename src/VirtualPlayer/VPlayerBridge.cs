/*
 * Declares what a virtual player needs from the game. It loads and restarts levels, finds and
 * emulates swaps between two tiles, and asks about tile properties and walls. It also collects
 * statistics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace VirtualPlayer
{
  //- VPlayerBridge --------------------------------------------
    public interface VPlayerBridge
  {
    bool LoadLevel( string levelName );
    void Restart();
    bool CanMakeMove();

    /// <summary>
    /// Each move found is passed to the NewFound delegate as it is found.
    /// </summary>
    int  FindAllPossibleMoves( IGameBoard.OnNewMoveFoundDelegate NewFound );
    bool EmulatePlayerMove( IGameTile SwapFrom, IGameTile SwapTo );

    /// <summary>
    /// Both callbacks receive GameStats, one when the level is cleared and one when it is failed.
    /// </summary>
    void SetupEndLevelActions( Action<GameStats> OnLevelCleared,
                               Action<GameStats> OnLevelFailed );

    string GetLevelName();
    IGameBoard GetGameBoard();

    bool IsObjectiveTile( IGameTile tile );
    bool IsBlocker(IGameTile tile);
    bool IsBreakableObstacle(IGameTile tile);
    bool HaveWallBetween(IGameTile a, IGameTile b);
    
    /// <summary>
    /// The caller supplies the list, and the implementation adds the gathered statistics to it.
    /// </summary>
    void FillGatheredStatistics( List<CollectedStat> Stats );
  }// VPlayerBridge
} //namespace VirtualPlayer
