using System;
using UnityEngine;

/// <summary>
/// Holds the daily quest and the player's progress toward it. A new quest comes each day: the
/// DCDailyQuestGenerator's, or else the next one of the quest list in the streaming assets. Levels
/// won and pearls collected are counted as they happen; once every goal is reached the quest can be
/// claimed once, which gives its rewards.
/// </summary>
public class DCQuestManager
{
    static DCQuestManager _INSTANCE;

    static string DAILY_QUEST_DATA_PATH = "QuestData/DailyQuestList";

    const string QUEST_DAY_KEY = "DAILY_QUEST_DAY";
    const string QUEST_LEVELS_KEY = "DAILY_QUEST_LEVELS";
    const string QUEST_PEARLS_KEY = "DAILY_QUEST_PEARLS";
    const string QUEST_CLAIMED_KEY = "DAILY_QUEST_CLAIMED";

    DCQuestDataList dailyQuestList;
    DCQuestData currentDailyQuest;
    int currentQuestDay = -1;

    private DCQuestManager()
    {
        dailyQuestList = FileManager.LoadJson<DCQuestDataList>(DAILY_QUEST_DATA_PATH);
        if (dailyQuestList == null)
        {
            Debug.LogError(DAILY_QUEST_DATA_PATH + ".json not found.");
            dailyQuestList = new DCQuestDataList();
        }
    }

    public static DCQuestManager GetInstance()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = new DCQuestManager();
        }
        return _INSTANCE;
    }

    /// <summary>
    /// Today's quest; null when there is no quest at all.
    /// </summary>
    public DCQuestData CurrentDailyQuest
    {
        get
        {
            RefreshDailyQuest();
            return currentDailyQuest;
        }
    }

    public bool IsDailyQuestComplete()
    {
        DCQuestData quest = CurrentDailyQuest;
        if (quest == null)
        {
            return false;
        }

        // coral reefs and shells are not collected anywhere yet, so those goals count only when zero
        return PlayerPrefs.GetInt(QUEST_LEVELS_KEY, 0) >= quest.levelGoal
            && PlayerPrefs.GetInt(QUEST_PEARLS_KEY, 0) >= quest.pearlGoal
            && quest.coralReefGoal <= 0
            && quest.shellGoal <= 0;
    }

    bool IsDailyQuestClaimed()
    {
        RefreshDailyQuest();
        return PlayerPrefs.GetInt(QUEST_CLAIMED_KEY, 0) == 1;
    }

    /// <summary>
    /// Gives the rewards of today's quest if it is complete and not yet claimed.
    /// </summary>
    public void CompleteAndRewardDailyQuestPlease()
    {
        if (!IsDailyQuestComplete() || IsDailyQuestClaimed())
        {
            return;
        }

        PlayerPrefs.SetInt(QUEST_CLAIMED_KEY, 1);
        PlayerPrefs.Save();

        DCQuestData quest = currentDailyQuest;
        if (quest.goldReward > 0)
        {
            PlayerProfile.GetInstance().AddGold(quest.goldReward, "Daily Quest");
            UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
        }

        if (quest.pearlReward > 0)
        {
            PlayerProfile.GetInstance().Pearls += quest.pearlReward;
            UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
        }

        if (quest.coralReefReward > 0 || quest.shellReward > 0)
        {
            Debug.LogWarning("Daily quest: coral reef and shell rewards have nowhere to go.");
        }

        PlayerProfile.GetInstance().Save();
    }

    public void TrackLevelCompletionPlease(int levelId)
    {
        addProgress(QUEST_LEVELS_KEY, 1);
    }

    /// <summary>
    /// diff is the change of the pearl count; only pearls gained count.
    /// </summary>
    public void TrackCollectionOfPearlsPlease(int diff)
    {
        if (diff > 0)
        {
            addProgress(QUEST_PEARLS_KEY, diff);
        }
    }

    // no quest has a structure goal
    public void TrackStructureConstructionPlease(string structureId)
    {
    }

    void addProgress(string key, int amount)
    {
        RefreshDailyQuest();
        if (PlayerPrefs.GetInt(QUEST_CLAIMED_KEY, 0) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Starts the day's quest with no progress when the day has changed.
    /// </summary>
    void RefreshDailyQuest()
    {
        int today = (int)(DateTime.Now.Date - new DateTime(2000, 1, 1)).TotalDays;
        if (currentQuestDay == today && currentDailyQuest != null)
        {
            return;
        }

        if (PlayerPrefs.GetInt(QUEST_DAY_KEY, -1) != today)
        {
            PlayerPrefs.SetInt(QUEST_DAY_KEY, today);
            PlayerPrefs.SetInt(QUEST_LEVELS_KEY, 0);
            PlayerPrefs.SetInt(QUEST_PEARLS_KEY, 0);
            PlayerPrefs.SetInt(QUEST_CLAIMED_KEY, 0);
            PlayerPrefs.Save();
        }

        currentQuestDay = today;
        currentDailyQuest = new DCDailyQuestGenerator().GiveMeADailyQuest();
        if (currentDailyQuest == null && dailyQuestList.Count > 0)
        {
            currentDailyQuest = dailyQuestList[today % dailyQuestList.Count];
        }
    }
}
