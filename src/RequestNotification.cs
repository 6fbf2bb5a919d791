/// <summary>
/// Notification that carries a request's url and HTTP method and is raised by the backend request
/// events.
/// </summary>
public delegate void RequestNotification(string url, string method);
