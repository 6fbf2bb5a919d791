/*
 * Calls registered actions repeatedly at fixed time intervals. Each action belongs to exactly one
 * interval, and actions that share an interval are grouped so that one timer drives them all.
 * Registration and removal keep four collections in step: the action-to-interval registry, the
 * interval-to-actions mapping, the list of intervals to walk, and the elapsed time per interval.
 * No timer advances unless Update is enumerated each frame with that frame's elapsed time.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace NorneRel.Utilities.Mono
{
	public class CallbackService : IMonoUtilityService
	{
		/// <summary>
		/// Elapsed seconds per interval, keyed by the interval value itself. It starts at 0 when
		/// the interval is first registered, so the first firing comes a full interval after
		/// registration.
		/// </summary>
		private Dictionary<float, float> timerPool;

		/// <summary>
		/// 	Registry of callback as key VS time interval as value.
		/// </summary>
		private Dictionary<Action, float> callbackRegistry;

		/// <summary>
		/// 	Mapping of interval VS callbacks for optimized timely invokation
		/// </summary>
		private Dictionary<float, List<Action>> intervalCallbackMapping;

		/// <summary>
		/// 	Interval list this just prevents the run-time creation of list everytime the callbacks are invoked.
		/// </summary>
		private List<float> intervalList;

		public CallbackService()
		{
			this.timerPool = new Dictionary<float, float>();
			this.callbackRegistry = new Dictionary<Action, float>();
			this.intervalCallbackMapping = new Dictionary<float, List<Action>>();
			this.intervalList = new List<float>();
		}

		/// <summary>
		/// 	Register a methods/actions to repeatedly calls them based on the time interval.
		/// </summary>
		public void RegisterForRepeatedCallback(Action callback, float interval)
		{
			//if this function was already registered, unregister it to start fresh
			//(needed to do this for multiple registrations with different intervals)
			UnregisterCallback(callback);

			//register the callback with a new interval
			this.callbackRegistry.Add(callback, interval);

			// Intervals are matched by exact float equality, so 0.5f and a computed 0.49999f each
			// get their own timer.
			if (this.intervalCallbackMapping.ContainsKey(interval))
			{
				UnityEngine.Debug.Log("Registering '" + callback.Method.Name + "' for repeated callbacks.");
				this.intervalCallbackMapping[interval].Add(callback);
			}
			else
			{
				UnityEngine.Debug.Log("Registering new interval '" + interval + "' with '" + callback.Method.Name +
				             "' for repeated callbacks.");
				this.intervalCallbackMapping.Add(interval, new List<Action>() {callback});
				this.intervalList.Add(interval);
				this.timerPool.Add(interval, 0);
			}
		}

		/// <summary>
		/// 	Unregister a callback to prevent further invocation.
		/// </summary>
		public void UnregisterCallback(Action callback)
		{
			//if the given callback was registered, unregister it from the interval mapping as well
			if (this.callbackRegistry.ContainsKey(callback))
			{
				// Delegates compare equal when they wrap the same method and target, so a newly
				// created delegate for the same method still finds this entry.
				var resolvedInterval = this.callbackRegistry[callback];

				//in order to unregister the callback from the interval mapping, we need to know the interval..
				if (this.intervalCallbackMapping.ContainsKey(resolvedInterval))
				{
					UnityEngine.Debug.Log("Removing '" + callback.Method.Name + "' from list of associated callbacks for interval '" +
					             resolvedInterval + "'");
					this.intervalCallbackMapping[resolvedInterval].Remove(callback);

					//if interval mapping has zero callbacks, remove it, it's not needed anymore
					if (this.intervalCallbackMapping[resolvedInterval].Count <= 0)
					{
						UnityEngine.Debug.Log("Interval '" + resolvedInterval +
						             "' has no more associated callbacks. Removing it from registers.");
						// Dropping the interval from all three interval collections means a later
						// registration with the same value starts a fresh timer at zero.
						this.intervalCallbackMapping.Remove(resolvedInterval);
						this.intervalList.Remove(resolvedInterval);
						this.timerPool.Remove(resolvedInterval);
					}
				}

				UnityEngine.Debug.Log("UnRegistering '" + callback.Method.Name + "' from callback register");

				//finally remove the callback from the callback register (we can not later determine the interval for this callback)..
				this.callbackRegistry.Remove(callback);
			}
		}

		/// <summary>
		/// As an iterator, the body runs only when the caller enumerates it. All timers advance and
		/// fire on the first step, and then it yields once.
		/// </summary>
		public IEnumerator Update(float deltaTime)
		{
			//update timer values for each interval timer
			for (int timerIndexA = 0; timerIndexA < this.intervalList.Count; timerIndexA++)
			{
				var resolvedInterval = this.intervalList[timerIndexA];
				// Overshoot is discarded on reset. With interval 1 and frames of 0.3 seconds, the
				// timer reads 0.3, 0.6, 0.9 and 1.2, fires, and restarts at 0, so firings fall
				// later than exact multiples of the interval.
				this.timerPool[resolvedInterval] += deltaTime;

				//if the interval corresponding to the timer is less than current timer value, invoke the respective methods out
				if (this.timerPool[resolvedInterval] >= resolvedInterval)
				{
					// Copying to an array lets a callback unregister itself or other callbacks
					// without changing the list being walked.
					var callbacks = this.intervalCallbackMapping[resolvedInterval].ToArray();
					for (int index = 0; index < callbacks.Length; index++)
					{
						//NOTE: since we're allowing an unregister operation, we need to ensure to not invoke null actions
						if (callbacks[index] != null)
						{
							callbacks[index]();
						}
					}

					//after callbacks are fired up, reset the timer
					if (this.timerPool.ContainsKey(resolvedInterval))
					{
						this.timerPool[resolvedInterval] = 0;
					}
				}
			}

			yield return null;
		}

		/// <summary>
		/// Every collection is nulled after clearing, so the instance can no longer be registered
		/// with or updated.
		/// </summary>
		public void Dispose()
		{
			if (this.callbackRegistry != null)
			{
				this.callbackRegistry.Clear();
			}

			if (this.intervalCallbackMapping != null)
			{
				this.intervalCallbackMapping.Clear();
			}

			if (this.timerPool != null)
			{
				this.timerPool.Clear();
			}

			if (this.intervalList != null)
			{
				this.intervalList.Clear();
			}

			this.callbackRegistry = null;
			this.intervalCallbackMapping = null;
			this.timerPool = null;
			this.intervalList = null;
		}
	}
}
