using System.Collections.Generic;
using FenroLin;

/// <summary>
/// One analytics event for the LorveVio events backend: the ids of the install, session, app,
/// device and user it belongs to, its name, its parameters and when it happened.
/// </summary>
public class PPLAnalyticEvent : IAnalyticEvent
{
	public string event_uuid;
	public string install_uuid;
	public string app_id;
	public string app_env;
	public string app_version;
	public string session_uuid;
	public string device_uuid;
	public string device_model;
	public string user_id;
	public string event_name;
	public Dictionary<string, string> extra;
	public string timestamp;
	public bool isTimed;

	public PPLAnalyticEvent()
	{
	}

	public string GetID()
	{
		return event_uuid;
	}

	// The event as it is posted; timed is a local detail and is not sent.
	public Dictionary<string, object> GetDetails()
	{
		Dictionary<string, object> details = new Dictionary<string, object>();
		details.Add("event_uuid", event_uuid);
		details.Add("install_uuid", install_uuid);
		details.Add("app_id", app_id);
		details.Add("app_env", app_env);
		details.Add("app_version", app_version);
		details.Add("session_uuid", session_uuid);
		details.Add("device_uuid", device_uuid);
		details.Add("device_model", device_model);
		details.Add("user_id", user_id);
		details.Add("event_name", event_name);
		details.Add("extra", extra);
		details.Add("timestamp", timestamp);
		return details;
	}

	// Events are the same when their event, install, session and device ids match.
	public bool Compare(IAnalyticEvent e)
	{
		PPLAnalyticEvent other = e as PPLAnalyticEvent;
		return other != null
			&& other.event_uuid == event_uuid
			&& other.install_uuid == install_uuid
			&& other.session_uuid == session_uuid
			&& other.device_uuid == device_uuid;
	}
}
