using System.Collections.Generic;

/// <summary>
/// Hands ad-attribution events to every registered ad event tracker, and finds a tracker by type
/// for the events only one tracker knows.
/// </summary>
public class AdsEventCenter
{
	private static AdsEventCenter instance;

	private List<IAdsEventTracker> trackers = new List<IAdsEventTracker>();

	public static AdsEventCenter GetInstance()
	{
		if (instance == null)
		{
			instance = new AdsEventCenter();
		}
		return instance;
	}

	public void AddTracker(IAdsEventTracker tracker)
	{
		if (tracker != null && !trackers.Contains(tracker))
		{
			trackers.Add(tracker);
			tracker.ActivateApp();
		}
	}

	public T GetTracker<T>() where T : class, IAdsEventTracker
	{
		for (int i = 0; i < trackers.Count; i++)
		{
			T tracker = trackers[i] as T;
			if (tracker != null)
			{
				return tracker;
			}
		}
		return null;
	}

	public void CompletedTutorial()
	{
		for (int i = 0; i < trackers.Count; i++)
		{
			trackers[i].CompletedTutorial();
		}
	}

	public void Purchase(string orderId, string productId, double price)
	{
		for (int i = 0; i < trackers.Count; i++)
		{
			trackers[i].Purchase(orderId, productId, price);
		}
	}
}
