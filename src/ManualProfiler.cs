/*
 * Times numbered code sections with one stopwatch per index and averages each section's recent
 * durations. A caller brackets a section with Start and Stop on the same index. Each Stop stores
 * the elapsed milliseconds into that timer's ring of thirty slots, and GetAverageElapsedTime reads
 * the mean of the ring.
 */
using UnityEngine;
using System.Diagnostics;

public class ManualProfiler
{
	/// <summary>
	/// Number of ring slots per timer, and also the divisor used by the average.
	/// </summary>
	private const int ELAPSED_TIME_HISTORY_COUNT = 30;
	private class Timer
	{
		public Stopwatch stopwatch;
		private long[] elapsedTimes;
		private int elapsedTimeIndex;

		public Timer()
		{
			stopwatch = new Stopwatch();
			elapsedTimes = new long[ELAPSED_TIME_HISTORY_COUNT];
			elapsedTimeIndex = 0;
		}

		public void Start()
		{
			stopwatch.Start();
		}

		public void Stop()
		{
			stopwatch.Stop();

			// Records whole milliseconds, then resets, so the next Start measures from zero
			// instead of adding to the previous run.
			elapsedTimes[elapsedTimeIndex] = stopwatch.ElapsedMilliseconds;
			stopwatch.Reset();

			elapsedTimeIndex++;

			if( elapsedTimeIndex == ELAPSED_TIME_HISTORY_COUNT )
				elapsedTimeIndex = 0;
		}

		public float GetAverageElapsedTime()
		{
			long totalElapsedTime = 0;

			foreach( long elapsedTimeIndex in elapsedTimes )
			{
				totalElapsedTime+= elapsedTimeIndex;
			}

			return totalElapsedTime / ( float )ELAPSED_TIME_HISTORY_COUNT;
		}
	}

	private Timer[ ] timers;

	public ManualProfiler( int timerCount )
	{
		timers = new Timer[ timerCount ];

		for( int i = 0; i < timerCount; i++ )
		{
			timers[ i ] = new Timer( );
		}
	}

	public void Start( int timerIndex )
	{
		timers[ timerIndex ].Start( );
	}

	public void Stop( int timerIndex )
	{
		timers[ timerIndex ].Stop( );
	}

	public float GetAverageElapsedTime( int timerIndex )
	{
		return( timers[ timerIndex ].GetAverageElapsedTime( ) );
	}
}
