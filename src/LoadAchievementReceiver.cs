/// <summary>
/// Told by IxrarexGameCenter each time the achievement list has been (re)loaded.
/// </summary>
public interface LoadAchievementReceiver
{
	void OnLoadAchievement(LocalAchievement[] achievementList);
}
