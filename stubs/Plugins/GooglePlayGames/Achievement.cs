// Stand-in for Google Play Games for Unity (GooglePlayGames.BasicApi): an achievement's state as the service reports it.
namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public bool IsIncremental { get; set; }
        public bool IsUnlocked { get; set; }
        public int CurrentSteps { get; set; }
        public int TotalSteps { get; set; }
    }
}
