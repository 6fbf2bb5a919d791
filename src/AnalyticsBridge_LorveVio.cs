/*
 * Collects the game's own analytics events and posts them to an events backend in batches. Logged
 * events first enter the in-memory newEvents queue. CacheEvents moves them into the events queue,
 * which is saved to cache.json under the persistent data folder. ProcessEvents then checks
 * connectivity and posts everything cached on a coroutine hosted by a persistent LorveVioMono
 * object. startSession must run before events can be logged, cached or posted: it sets the session
 * flag, restores the cache and starts the mono. The eventPostingLocked flag keeps posts from
 * overlapping.
 */
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsBridge_LorveVio : IAnalyticsBridge
{
    public int EventsToPost
    {
        get
        {
            return defEvtsToProcess;
        }
        set
        {
            defEvtsToProcess = value;
        }
    }

    public int CacheEventsInterval
    {
        get
        {
            return cacheEventsInterval;
        }
    }

    public int ProcessEventsInterval
    {
        get
        {
            return processEventsInterval;
        }
        set
        {
            processEventsInterval = value;
        }
    }

    public bool SessionStarted
    {
        get
        {
            return sessionStarted;
        }
    }

    /// <summary>
    /// Fixed at 4 and exposed read-only, unlike the posting interval and batch size, which have
    /// setters.
    /// </summary>
    const int cacheEventsInterval = 4;

    string uuID;
    string sessionID;
    string appID;
    string deviceID;
    string deviceModel;
    string userID;
    string appEnv;
    string appVersion;
    string cacheDirectory;
    string cacheName;
    /// <summary>
    /// Holds events logged since the last cache. It is given empty path and file names.
    /// </summary>
    PPLAnalyticEventQueue newEvents;
    /// <summary>
    /// Holds the events waiting to be posted. It is saved to cacheDirectory/cacheName and reloaded
    /// on startSession.
    /// </summary>
    PPLAnalyticEventQueue events;
    LorveVioMono mono;
    /// <summary>
    /// Set when a post begins. It is cleared only when the network check fails or the backend
    /// callback finishes, so ProcessEvents does nothing while a post is in flight.
    /// </summary>
    bool eventPostingLocked;
    bool sessionStarted;

    int processEventsInterval = 5;
    int defEvtsToProcess = 10;

    string netCheckURL = "http://www.google.com";
    string eventsURL = "https://analytics.events-backend.example/events";

    public AnalyticsBridge_LorveVio (string userID, 
                                          string applicationID,
                                          string applicationEnvironment,
                                          bool debugMode = false)
    {
        // GAME_SERVER_URL (e.g. http://127.0.0.1:5000) points the events and the connectivity check at that server.
        string gameServer = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (!string.IsNullOrEmpty(gameServer)) { netCheckURL = gameServer; eventsURL = gameServer + "/analytics/events"; }

        // Debug mode adds a "?debug" query string to every post URL.
        if (debugMode)
        {
            eventsURL += "?debug";
        }

        uuID = string.Empty;
        sessionID = string.Empty;
        this.userID = userID;
        appID = applicationID;
        appEnv = applicationEnvironment;
        appVersion = PPLSDK.GameVersion;
        deviceID = SystemInfo.deviceUniqueIdentifier;
        deviceModel = SystemInfo.deviceModel;
        cacheName = "cache.json";
        cacheDirectory = Application.persistentDataPath + "/LorveVio";
        newEvents = new PPLAnalyticEventQueue(string.Empty, string.Empty);
        events = new PPLAnalyticEventQueue(cacheDirectory, cacheName);
        // The GameObject is marked to survive scene loads, so coroutines it runs are not cut off
        // by a scene change.
        GameObject go = new GameObject("LorveVioMono");
        Object.DontDestroyOnLoad(go);
        mono = go.AddComponent<LorveVioMono>();
    }

    public void startSession()
    {
        if (sessionStarted)
        {
            Debug.LogWarning("LorveVio session already started.");
            return;
        }
        sessionStarted = true;

        // The install id is kept in PlayerPrefs under "UUID", so it stays the same across sessions
        // until ClearData deletes it.
        uuID = PlayerPrefs.GetString("UUID", string.Empty);

        if (uuID == null || uuID.Length <= 0)
        {
            uuID = GetInstallationID();
            PlayerPrefs.SetString("UUID", uuID);
        }

        // Each session gets a new id, unlike the install id.
        sessionID = GetSessionID();

        events.Load();
        mono.Init(this);
        Debug.Log("LorveVio | Session started:\nUID: " + uuID + "\nSessionID: " + sessionID);
    }

    public void endSession()
    {
        if (!sessionStarted)
        {
            return;
        }

        // Caching has to happen while sessionStarted is still true, because CacheEvents refuses to
        // move events without a session. The forced flag saves the cache even when nothing new was
        // logged.
        CacheEvents(true);
        sessionStarted = false;
    }

    public void logEvent(string eventName, bool isTimed)
    {
        logEventWithParameters(eventName, new Dictionary<string, string>(), isTimed, false);
    }

    public void logEventWithParameters(string eventName, Dictionary<string, string> customParameters, bool isTimed, bool isDynamic = false)
    {
        if (!ConfirmSessionStarted())
        {
            return;
        }

        // Each event is stamped with the install, session, app, device and user ids current at
        // this moment.
        PPLAnalyticEvent newEvent = CreateNewEvent(eventName, customParameters);
        newEvent.isTimed = isTimed;
        newEvent.extra = customParameters;

        newEvents.Enqueue(newEvent);
    }

    public void endTimedEvent(string eventName) {

    }

    public void endTimedEvent(string eventName, Dictionary<string, string> parameters) {

    }

    public void CacheEvents(bool forced = false)
    {
        // ConfirmSessionStarted is evaluated last, so the "call startSession first" error is only
        // logged when there are new events to move.
        if (newEvents != null && newEvents.Count > 0 && ConfirmSessionStarted())
        {
            while (newEvents.Count > 0)
            {
                events.Enqueue(newEvents.Dequeue());
            }
        }
        else
        {
            // With nothing new to move, the file is written only on a forced call, which keeps
            // timer-driven calls from rewriting an unchanged cache.
            if (forced)
            {
                events.Save();
            }
            return;
        }

        events.Save();
    }

    public void ProcessEvents()
    {
        // Calls made while a post is running, while the cache is empty, before a session starts,
        // or when the SDK has no backend handler are ignored.
        if (eventPostingLocked || events == null || events.Count <= 0 || !ConfirmSessionStarted() || PPLSDK.BackendHandler == null)
        {
            return;
        }
        eventPostingLocked = true;
        mono.Execute(ProcessEventsCoroutine(), 0f);
    }

    private IEnumerator ProcessEventsCoroutine()
    {
        // A plain request to netCheckURL serves as the connectivity test. It is polled once per
        // frame until done.
        WWW netCheck = new WWW(netCheckURL);
        while (!netCheck.isDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(netCheck.error))
        {
            Debug.LogWarning("LorveVio.ProcessEvents | Can't connect to the internet");
            eventPostingLocked = false;
            // The lock is released and nothing is removed, so the cached events are retried on the
            // next ProcessEvents.
            yield break;
        }

        // The payload is built only after the connectivity check, so it holds every event cached
        // at that point.
        string payload = FormJSONPayload();

        PPLSDK.BackendHandler.MakeBackendRequest(eventsURL, (BackendResult result) =>
        {
            if (result.Success)
            {
                events.RemoveLastBatch();
                // After the posted batch is dropped, a forced cache moves any events logged during
                // the request and saves the shortened queue.
                CacheEvents(true);
            }
            else
            {
                try
                {
                    Debug.LogWarning("PPLAnlytics.ProcessEventsCoroutine | Error encountered in posting one of the ff events:\n" + payload);
                    // The error body is read as a "results" array. Each entry carries a "valid"
                    // flag and the event it refers to.
                    Dictionary<string, object> resultDict = (Dictionary<string, object>)JsonReader.Deserialize(result.Body);
                    Dictionary<string, object>[] verificationResultDicts = ((Dictionary<string, object>[])resultDict["results"]);

                    for (int i = 0; i < verificationResultDicts.Length; ++i)
                    {
                        bool valid = verificationResultDicts[i]["valid"].ToString().ToLower() == "false";
                        if (valid)
                        {
                            // Only the four ids are copied from the rejected entry, and that
                            // partial event is what RemoveAnalyticEvent is given.
                            Dictionary<string, object> eventDict = (Dictionary<string, object>)verificationResultDicts[i]["event"];
                            PPLAnalyticEvent newEvent = new PPLAnalyticEvent();
                            newEvent.event_uuid = eventDict["event_uuid"].ToString();
                            newEvent.install_uuid = eventDict["install_uuid"].ToString();
                            newEvent.session_uuid = eventDict["session_uuid"].ToString();
                            newEvent.device_uuid = eventDict["device_uuid"].ToString();
                            events.RemoveAnalyticEvent(newEvent);
                        }
                    }
                }
                catch (System.Exception)
                {
                    Debug.LogWarning("AnalyticsBridge_LorveVio.ProcessEventsCoroutine | Something went wrong deserializing \"" + result.Body + "\"");
                }
            }

            // Runs on both success and failure paths, so the next ProcessEvents can post again.
            eventPostingLocked = false;
        }, payload, IWWW2_HttpMethod.POST);
    }

    private string FormJSONPayload ()
    {
        Dictionary<string, List<Dictionary<string, object>>> jsonDict = new Dictionary<string, List<Dictionary<string, object>>>();
        List<Dictionary<string, object>> eventsList = new List<Dictionary<string, object>>();

        // The batch size is the full queue count, so one request carries every cached event. The
        // serialized form is {"events":[...]}.
        PPLAnalyticEvent[] nextBatch = events.GetNextBatch(events.Count, true);

        for (int i = 0; i < nextBatch.Length; ++i)
        {
            eventsList.Add(nextBatch[i].GetDetails());
        }
        jsonDict.Add("events", eventsList);

        return JsonWriter.Serialize(jsonDict);
    }

    private string GetInstallationID()
    {
        string uuid = PlayerPrefs.GetString("UUID", string.Empty);

        if (uuid == null || uuid.Length <= 0)
        {
            // A new id is generated and stored only when PlayerPrefs has none.
            uuid = UUIDGenerator.Generate();
            PlayerPrefs.SetString("UUID", uuid);
        }

        return uuid;
    }

    private string GetSessionID()
    {
        return UUIDGenerator.Generate();
    }

    private bool ConfirmSessionStarted()
    {
        if (!sessionStarted)
        {
            Debug.LogError("LorveVio | Please call startSession first");
            return false;
        }

        return true;
    }

    private PPLAnalyticEvent CreateNewEvent(string _eventName, Dictionary<string, string> _customParameters)
    {
        PPLAnalyticEvent newEvent = new PPLAnalyticEvent
        {
            event_uuid = UUIDGenerator.Generate(),
            install_uuid = uuID,
            app_id = appID,
            app_env = appEnv,
            app_version = appVersion,
            session_uuid = sessionID,
            device_uuid = deviceID,
            device_model = deviceModel,
            user_id = userID,

            event_name = _eventName,
            extra = _customParameters,
            timestamp = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture)
        };

        return newEvent;
    }

    public void LogEventsQueueContents()
    {
        Debug.Log("LorveVio | Queue contents:\n" + events.LogContents());
    }

    public void ClearData()
    {
        newEvents.Clear();
        events.Clear();

        // Saving the emptied queue also wipes the cache file.
        events.Save();

        // DeleteAll removes every PlayerPrefs key of the game, not only the stored install id.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
