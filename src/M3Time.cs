/*
 * Scales Unity's frame delta by a shared, settable factor that defaults to 1.
 */
using UnityEngine;

public class M3Time
{
	private static float timeScale = 1.0f;
	
	public static float TimeScale { get { return timeScale; } set { timeScale = value; } }
	
	public static float deltaTime { get { return Time.deltaTime * timeScale; } }
}
