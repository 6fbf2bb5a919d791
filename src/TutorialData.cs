using System;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

using JsonFx.Json;

public class TutorialDataListing : List<TutorialData>
{

}

[Serializable]
[JsonName("TutorialData")]
public class TutorialData
{
	public string id;

	public TutorialTrigger[] triggers;

	public TutorialData()
	{
	}

	public void AddTrigger()
	{
		if (triggers == null)
		{
			triggers = new TutorialTrigger[1];
			triggers[0] = new TutorialTrigger();
		}
		else
		{
			List<TutorialTrigger> list = new List<TutorialTrigger>(triggers);
			TutorialTrigger newTrigger = new TutorialTrigger();
			newTrigger.label = "Trigger " + (list.Count + 1);
			list.Add(newTrigger);
			triggers = list.ToArray();
			list.Clear();
			list = null;
		}
	}

	public void RemoveTrigger(int index)
	{
		if (triggers == null)
		{
			return;
		}

		if (triggers.Length == 1)
		{
			triggers[0].Dispose();
			triggers = null;
			return;
		}

		if (index >= 0 && index < triggers.Length)
		{
            triggers = BCAssetUtils.RemoveFromArray<TutorialTrigger>(triggers, index);
		}
	}

	public void Dispose()
	{
		if (triggers == null)
		{
			return;
		}

		foreach (TutorialTrigger trigger in triggers)
		{
			trigger.Dispose();
		}

		triggers = null;
	}
	
    public void CheckDefaults()
    {
        if (triggers != null)
        {
            foreach (TutorialTrigger trigger in triggers)
            {
                trigger.CheckDefaults();
            }
        }
    }
}
