/*
 * Gives plain services an engine to run on: it owns a MonoUtilityGameObject that survives scene
 * loads, runs coroutines on it (optionally after a delay), and steps its services, such as the
 * repeated-callback timers, once every frame with that frame's elapsed time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorneRel.Utilities.Mono
{
	public class MonoUtility
	{
		private MonoUtilityGameObject monoEngine;
		private CallbackService callbackService;
		private List<IMonoUtilityService> services;
		private bool logCoroutines;

		public MonoUtility(bool logCoroutines)
		{
			this.logCoroutines = logCoroutines;
			this.callbackService = new CallbackService();
			this.services = new List<IMonoUtilityService>() { callbackService };

			GameObject go = new GameObject("MonoUtility");
			monoEngine = go.AddComponent<MonoUtilityGameObject>();
			monoEngine.StartCoroutine(UpdateServices());
		}

		public MonoBehaviour MonoEngine
		{
			get { return monoEngine; }
		}

		public void RegisterForRepeatedCallback(Action callback, float interval)
		{
			callbackService.RegisterForRepeatedCallback(callback, interval);
		}

		public void UnregisterCallback(Action callback)
		{
			callbackService.UnregisterCallback(callback);
		}

		public void RunCoroutine(IEnumerator routine, float delay)
		{
			if (logCoroutines)
			{
				Debug.Log("MonoUtility.RunCoroutine | starting " + routine + " after " + delay + "s");
			}

			monoEngine.StartCoroutine(delay > 0f ? RunAfterDelay(routine, delay) : routine);
		}

		public void Dispose()
		{
			for (int i = 0; i < services.Count; i++)
			{
				services[i].Dispose();
			}
			services.Clear();

			if (monoEngine != null)
			{
				UnityEngine.Object.Destroy(monoEngine.gameObject);
			}
			monoEngine = null;
		}

		private IEnumerator RunAfterDelay(IEnumerator routine, float delay)
		{
			yield return new WaitForSeconds(delay);
			yield return monoEngine.StartCoroutine(routine);
		}

		private IEnumerator UpdateServices()
		{
			while (true)
			{
				for (int i = 0; i < services.Count; i++)
				{
					// A service's Update is an iterator: it only does its work when enumerated.
					IEnumerator step = services[i].Update(Time.deltaTime);
					while (step.MoveNext())
					{
					}
				}

				yield return null;
			}
		}
	}
}
