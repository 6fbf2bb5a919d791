/*
 * Accumulates a session's counters: moves with the time of the last one, score, shuffles,
 * combinations and 64 integer stats indexed by type; Reset zeroes all of them.
 */
using UnityEngine;

public class GameStats
{
	protected const int MAX_STAT_TYPES = 64;
	
	public int MoveUsed { get; private set; }
	
	public float LastMoveTime { get; private set; }
	
	public int Score { get; private set; }
	
	public int ShuffleCount { get; private set; }
	
	public int CombinationCount { get; private set; }
	
	private int[] statsCollected;
	
	public GameStats()
	{
		statsCollected = new int[MAX_STAT_TYPES];
	}
	
	public void Reset()
	{
		for (int a = 0; a < MAX_STAT_TYPES; a++)
			statsCollected[a] = 0;
		MoveUsed = 0;
		Score = 0;
		ShuffleCount = 0;
        CombinationCount = 0;
		ResetMoveTime();
	}
	
	public void ResetMoveTime()
	{
        LastMoveTime = 0;
	}
	
	public void TrackMove()
	{
		MoveUsed++;
		// Uses Time.time, not M3Time, so scaling by M3Time.TimeScale does not affect this
		// timestamp.
		LastMoveTime = Time.time;
	}
	
	public void TrackShuffle()
	{
		ShuffleCount++;
	}

    public void TrackCombination()
    {
        CombinationCount++;
    }
	
	public void TrackScore(int scoreToAdd)
	{
		Score += scoreToAdd;
	}
	
    /// <summary>
    /// type must lie in 0..63, otherwise the array index throws.
    /// </summary>
    public void TrackStat(int type, int count)
	{
		statsCollected[type] += count;
	}
	
    public int GetStat(int type)
	{
		return statsCollected[type];
	}
}
