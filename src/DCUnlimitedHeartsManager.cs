/*
 * Tracks an unlimited-hearts period as an end time stored in the player profile in local time. The
 * remaining seconds are that end minus now.
 */
using UnityEngine;
using System;

public class DCUnlimitedHeartsManager 
{
    private const string UNLIMTED_HEARTS_END = "UNLIMTED_HEARTS_END";
    
    public static int GetRemainingUnliTime()
    {
        DateTime now = DateTime.Now;

        string savedUnliHearts = PlayerProfile.GetInstance().UnliHeartsEnd;

        // No saved end, or text containing null, counts as no time left; an unparseable string is
        // logged and also gives 0.
        if (string.IsNullOrEmpty(savedUnliHearts) || savedUnliHearts.Contains("null"))
        {
            return 0;
        }

        try
        {
            DateTime savedTime = DateTime.ParseExact(savedUnliHearts, "O", System.Globalization.CultureInfo.InvariantCulture);

            TimeSpan diff = savedTime - now;

            // Past end times give negative values. The cast truncates, so 1.9 seconds left returns
            // 1.
            return (int)diff.TotalSeconds;
        }
        catch (Exception e)
        {
            Debug.Log("Error fetching unl end time. " + e.Message);
        }

        return 0;
    }

    public static bool IsUnliHearts()
    {
        int time = GetRemainingUnliTime();

        if (time > 0)
        {
            return true;
        }

        return false;
    }

    public static void AddUnliHeartsTime(int unliTimeInSecs)
    {
        // The new end is now plus the given seconds, which replaces any existing end rather than
        // adding to it.
        DateTime now = DateTime.Now;

        now = now.AddSeconds(unliTimeInSecs);

        string toSave = now.ToString("O");

        PlayerProfile.GetInstance().UnliHeartsEnd = toSave;
        PlayerProfile.GetInstance().Save();
    }

    public static void RemoveUnli()
    {
        DateTime now = DateTime.Now;

        string toSave = now.ToString("O");

        PlayerProfile.GetInstance().UnliHeartsEnd = toSave;
        PlayerProfile.GetInstance().Save();
    }
}
