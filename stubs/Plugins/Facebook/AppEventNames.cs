// Stand-in for the Facebook Unity SDK: names of app events and of their parameters.
public static class AppEventName
{
    public const string AchievedLevel = "fb_mobile_level_achieved";
    public const string CompletedTutorial = "fb_mobile_tutorial_completion";
    public const string SpentCredits = "fb_mobile_spent_credits";
    public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    public const string ViewedContent = "fb_mobile_content_view";
}

public static class AppEventParameterName
{
    public const string ContentID = "fb_content_id";
    public const string ContentType = "fb_content_type";
    public const string Description = "fb_description";
    public const string Level = "fb_level";
    public const string Success = "fb_success";
}
