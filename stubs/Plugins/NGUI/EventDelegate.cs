// Stand-in for NGUI: EventDelegate, a callback that a UI event list (UIButton.onClick) runs.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>What a scene would have wired: a component and the name of a parameterless method on it.</summary>
	public MonoBehaviour target;
	public string methodName;

	private Callback callback;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool isValid
	{
		get { return callback != null || (target != null && !string.IsNullOrEmpty(methodName)); }
	}

	public bool Execute()
	{
		if (callback != null)
		{
			callback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo method = target.GetType().GetMethod(methodName,
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogWarning("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
			return false;
		}
		method.Invoke(target, null);
		return true;
	}

	/// <summary>Runs every delegate of the list in order (a copy, so a callback may change the list).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}
