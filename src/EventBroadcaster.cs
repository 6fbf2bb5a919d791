/// <summary>
/// Passes named events from whoever posts them to the observers of that name, so that screens can
/// tell the map, for example, to stop or resume panning without knowing it. Nothing in this version
/// observes them.
/// </summary>
public class EventBroadcaster
{
    private static EventBroadcaster instance;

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

    public void PostEvent(string eventName)
    {
    }
}
