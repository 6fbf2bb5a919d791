/// <summary>
/// What a daily reward gives.
/// </summary>
public enum REWARD_TYPE
{
    GOLD,
    PEARL
}
