/*
 * Supplies the notification texts, icons and delays that LocalNotificationManager works with.
 * StartNotification schedules return reminders, a full-hearts alert, and one alert for each
 * pending Guardian upgrade or building repair, then saves every returned id in one call. One
 * lazily created instance is shared through Instance, and its constructor decides once, from the
 * OS string, whether the custom small icon is used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DCNotificationManager : LocalNotificationManager
{
	private static DCNotificationManager _instance = null;

	private bool isUseCustomIcon = false;

    public static DCNotificationManager Instance
    {
        get
        {
            if (_instance == null)
			{
				_instance = new DCNotificationManager();				
			}
            return _instance;
        }
    }
	
	public DCNotificationManager()
	{
		//Check if Android 5.0. Only apply custom small icon for it.
		
		string osInformation = SystemInfo.operatingSystem;
		// The two characters after the first hyphen are parsed as a version number. For text
		// "API-21 (" after the split they give "21", which parses to 21 and turns the custom icon
		// on; "API-19" leaves it off, and a string without a hyphen gives null and no change.
		string[] osParts = osInformation.Split(new Char[] {'-'});
		string androidVersionStr = (osParts.Length > 1 && osParts[1].Length >= 2) ? osParts[1].Substring(0,2) : null;
		if (!String.IsNullOrEmpty(androidVersionStr) && androidVersionStr.Length <= 2)
		{
			int androidVersionInt;
			if (Int32.TryParse(androidVersionStr.Trim(), out androidVersionInt) && androidVersionInt >= 21)
			{
				isUseCustomIcon = true;
			}
		}
	}

	protected override string getSmallIcon()
	{
		if (isUseCustomIcon)
		{
			return "small_icon";
		}
		
		return null;
	}
	
	protected override string getLargeIcon()
	{
		return null;
	}
	
	private string[] timedNotifList;
	
	private int[] hoursList;
	
	protected override int[] getHoursToNotify()
	{
		if (hoursList == null)
		{
			// Delays in hours before each return reminder. Index i pairs with entry i of the texts
			// in getTextForInterval, so both arrays must keep the same length and order.
			hoursList = new int[] { 24, 72, 168, 336 };
		}
		
		return hoursList;
	}
	
	protected override string getTextForInterval(int hours)
	{
		if (timedNotifList == null)
		{
			timedNotifList = new string[] {	"Who stole the Bubble Cube? Find out!",
											"Fishizens got mind-controlled. Help!",
											"Explore Oceania with Puffbeard and pals!",
											"Oxygen warning! Guardians in danger!" 
										};
		}
		
		// Looks the hours up in hoursList, so getHoursToNotify must have run first. For 72 the
		// match is at index 1 and the second text is returned; an hour value not in the list falls
		// back to the generic text.
		for (int i = 0; i < hoursList.Length; ++i)
		{
			if (hoursList[i] == hours) return timedNotifList[i];
		}
		return "Play Bubble Cubes!";
	}
	
	protected override string getTextForHeartFull()
	{
		return "Full hearts again! Rescue Guardians now!";
	}
	
	protected override string getTextAction()
	{
		return "Play Bubble Cubes!";
	}
	
	protected override string getTextTitle()
	{
		return "Bubble Cubes";
	}
	
	public override void StartNotification()
	{
		List<string> notificationIdList = new List<string>();
		
		createIntervalNotification(notificationIdList);
		createHeartFullNotification(notificationIdList);
		
        CreateUpgradesNotification (notificationIdList);
        CreateStructuresNotification (notificationIdList);

		// Ids from all four kinds are gathered in one list first, so a single save covers every
		// scheduled notification.
		saveNotificationId(notificationIdList);
	}

    private void CreateUpgradesNotification(List<string> notiIdList)
    {
        string notiAction = getTextAction();
        
        string[] monList = PlayerProfile.GetInstance().GetListOfPubInInventory();
        foreach (string monId in monList)
        {
            int remainingUpgrade = Mathf.RoundToInt(PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(monId));
            if (remainingUpgrade > 0)
            {
                if (Debug.isDebugBuild)
                {
                    // Debug builds shorten the delay a hundredfold, so a 3600-second upgrade fires
                    // after 36 seconds.
                    remainingUpgrade /= 100;
                }

                string text = "Guardian leveled up. Time for battle!";
                notiIdList.Add(setupNotification(text, notiAction, remainingUpgrade, null));
            }
        }
    }

    private void CreateStructuresNotification(List<string> notiIdList)
    {
        string notiAction = getTextAction();
        List<string> structureIdList = new List<string>();

        DCStructureDataManager.GetInstance().ForEach(delegate(string _id, DCStructureData data) 
        {
            // Each structure follows the same rule as upgrades. The delegate returns true only
            // when a notification was added for that structure.
            int remainingBuild = Mathf.RoundToInt(PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(_id));
            if (remainingBuild > 0)
            {
                if (Debug.isDebugBuild)
                {
                    remainingBuild /= 100;
                }

                string text = "Building fixed! New Guardian recruited!";
                notiIdList.Add(setupNotification(text, notiAction, remainingBuild, null));
                return true;
            }

            return false;
        });

        return;
    }
	
}
