using UnityEngine.SocialPlatforms;

/// <summary>
/// Told by IxrarexGameCenter when a sign-in to the achievements platform has ended.
/// </summary>
public interface GameCenterActionReceiver
{
	void OnAuthenticateAction(bool success, ILocalUser localUser);
}
