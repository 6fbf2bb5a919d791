/*
 * Schedules local Android notifications and keeps their ids so they can be cancelled later.
 * StartNotification builds one list of ids: one reminder per hour value from getHoursToNotify,
 * then at most one "hearts full" notice. It saves the list as one semicolon-joined string in
 * persistent storage under "NotiIdList", and CancelAllNotification reads that string back.
 * Subclasses supply all texts through the abstract getters and may override the hour list and
 * icons.
 */
using System;
using System.Collections.Generic;

public abstract class LocalNotificationManager
{
    #region API
    protected abstract string getTextForInterval(int hours);
    protected abstract string getTextForHeartFull();
    protected abstract string getTextAction();
    protected abstract string getTextTitle();
    #endregion
        
    protected LocalNotificationManager()
    {
    }
    
    /// <summary>
    /// Hour offsets for the reminders; each value yields one notification with a delay relative to
    /// when StartNotification runs.
    /// </summary>
    protected virtual int[] getHoursToNotify()
    {
        return new int[] {2, 24, 48, 72, 168};
    }
    protected virtual string getSmallIcon()
    {
        return null;
    }
    protected virtual string getLargeIcon()
    {
        return null;
    }

    /// <summary>
    /// Appends one scheduled id per hour value. In debug builds the hour count is used directly as
    /// seconds, so 24 fires after 24 seconds; in other builds 24 becomes 86400 seconds.
    /// </summary>
    protected void createIntervalNotification(List<string> notiIdList)
    {
        string action = getTextAction();
        int[] hoursToNofity = getHoursToNotify();
        foreach (int hours in hoursToNofity)
        {
            string body = getTextForInterval(hours);
            double seconds = UnityEngine.Debug.isDebugBuild ? hours : TimeSpan.FromHours(hours).TotalSeconds;
            notiIdList.Add(setupNotification(body, action, seconds));
        }
    }
    /// <summary>
    /// Schedules one notice for when every heart slot is full, only if the controller exists and
    /// hearts are not full yet. The delay is the time to the next heart plus one full cooldown for
    /// each slot still empty after that one. Example: 5 slots, 2 hearts, next heart in 600 s, a
    /// 1800 s cooldown gives 600 + (5 - 2 - 1) * 1800 = 4200 s.
    /// </summary>
    protected void createHeartFullNotification(List<string> notiIdList)
    {
        string action = getTextAction();
        UserItemController uic = UserItemHandler.GetInstance().Controller;
        if (uic != null && uic.IsHeartFull() == false)
        {
            TimeSpan tts = uic.GetTimeToNextHeartFulfilment();
            int cur_notified_heart_count = UserItemHandler.GetInstance().Controller.GetHeartSlotCount() - uic.Hearts - 1; // '- 1' for heart that will be filled in this moved
            double seconds = tts.TotalSeconds + cur_notified_heart_count * PPLSDKConfig.inst.HeartCooldown;
            if (seconds > 0)
            {
                notiIdList.Add(setupNotification(getTextForHeartFull(), action, seconds));
            }
        }
    }
    /// <summary>
    /// Overwrites any earlier stored list, so call CancelAllNotification before StartNotification
    /// or earlier ids can no longer be cancelled.
    /// </summary>
    protected void saveNotificationId(List<string> notiIdList)
    {
        string notificationIdList = String.Join(";", notiIdList.ToArray());
        PersistentStorage.SetString("NotiIdList", notificationIdList);
    }
    
    #region API
    public virtual void StartNotification()
    {
        List<string> notiIdList = new List<string>();
        createIntervalNotification(notiIdList);
        createHeartFullNotification(notiIdList);
        saveNotificationId(notiIdList);
    }
    /// <summary>
    /// An empty stored string splits into one empty entry and is skipped. Every other entry must
    /// parse as an Int32, or Int32.Parse throws.
    /// </summary>
    public void CancelAllNotification()
    {
        string notiId = PersistentStorage.GetString("NotiIdList");
        string[] notiIds = notiId.Split(';');
        foreach (string id in notiIds)
        {
            string subid = id.Replace(";", string.Empty);
            if (subid.Length > 0)
            {
                int notificationId = Int32.Parse(subid);
                EtceteraAndroid.cancelNotification(notificationId);
            }
        }
    }
    #endregion
    /// <summary>
    /// The delay is cast to long, which drops fractional seconds. The returned id is stored as text
    /// and parsed back as an integer when cancelling.
    /// </summary>
    protected string setupNotification(string body, string action, double seconds, string extraData = null)
    {
        return EtceteraAndroid.scheduleNotification((long)seconds, getTextTitle(), body, action, extraData, getSmallIcon(), getLargeIcon()).ToString();
    }
}
