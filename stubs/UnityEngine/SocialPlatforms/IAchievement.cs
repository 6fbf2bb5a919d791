// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.IAchievement, a player's progress on one achievement.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }
}
