/// <summary>
/// Callback that receives the BackendResult of one backend request.
/// </summary>
public delegate void BackendCallback(BackendResult result);
