using System;
using System.Collections.Generic;

/// <summary>
/// Passes named events from whoever posts them to the observers of that name, so that screens can
/// tell the map, for example, to stop or resume panning without knowing it.
/// </summary>
public class EventBroadcaster
{
    private static EventBroadcaster instance;

    private Dictionary<string, Action> observers = new Dictionary<string, Action>();

    public static EventBroadcaster Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EventBroadcaster();
            }
            return instance;
        }
    }

    public void AddObserver(string eventName, Action observer)
    {
        Action existing;
        observers.TryGetValue(eventName, out existing);
        observers[eventName] = existing + observer;
    }

    public void RemoveObserver(string eventName, Action observer)
    {
        Action existing;
        if (observers.TryGetValue(eventName, out existing))
        {
            observers[eventName] = existing - observer;
        }
    }

    public void PostEvent(string eventName)
    {
        Action observer;
        if (observers.TryGetValue(eventName, out observer) && observer != null)
        {
            observer();
        }
    }
}
