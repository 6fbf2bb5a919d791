using UnityEngine;
using System.Collections;

/// <summary>
/// The engine side of the LorveVio analytics bridge: it caches new events every
/// CacheEventsInterval seconds, posts the cache every ProcessEventsInterval seconds, and runs the
/// bridge's coroutines.
/// </summary>
public class LorveVioMono : MonoBehaviour
{
	private AnalyticsBridge_LorveVio bridge;

	public void Init(AnalyticsBridge_LorveVio bridge)
	{
		this.bridge = bridge;
		CancelInvoke();
		InvokeRepeating("CacheEvents", bridge.CacheEventsInterval, bridge.CacheEventsInterval);
		InvokeRepeating("ProcessEvents", bridge.ProcessEventsInterval, bridge.ProcessEventsInterval);
	}

	public void Execute(IEnumerator routine, float delay)
	{
		StartCoroutine(RunAfter(routine, delay));
	}

	private IEnumerator RunAfter(IEnumerator routine, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		yield return StartCoroutine(routine);
	}

	private void CacheEvents()
	{
		if (bridge != null && bridge.SessionStarted)
		{
			bridge.CacheEvents();
		}
	}

	private void ProcessEvents()
	{
		if (bridge != null && bridge.SessionStarted)
		{
			bridge.ProcessEvents();
		}
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused && bridge != null && bridge.SessionStarted)
		{
			bridge.CacheEvents(true);
		}
	}
}
