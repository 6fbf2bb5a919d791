using System;

/// <summary>
/// One quest: the goals to reach (levels to finish, coral reefs, pearls and shells to collect) and
/// the rewards given when it is claimed.
/// </summary>
[Serializable]
public class DCQuestData
{
    public int levelGoal;
    public int coralReefGoal;
    public int pearlGoal;
    public int shellGoal;

    public int coralReefReward;
    public int pearlReward;
    public int shellReward;
    public int goldReward;
}
