/*
 * Wraps a UserItem and applies the heart and gold rules, raising events whenever values change.
 * Hearts regenerate from MostRecentTimeStamp, gaining one heart per HeartCooldown seconds up to
 * the slot count. The slot count depends on whether the player owns the extra-heart permanent
 * booster. UpdateHeart is meant to be polled, and each call grants at most one heart. Changes to
 * hearts and to IsJustPassLevel raise DataChangeEvent, which a holder can use to persist the data;
 * a gold change raises only GoldChangeEvent.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UserItemController
{
	private UserItem userItem;
	
	public UserItemController(UserItem userItem)
	{
		this.userItem = userItem;
	}
	
	public event Action<int> GoldChangeEvent;
	public event Action<int> HeartChangeEvent;
	public event Action<int> HeartAddEvent;
    public event Action DataChangeEvent;
	
	public int Gold  
    { 
		get
		{
			return userItem.Gold;
		}
		set
		{
			// A negative value is logged and dropped; the stored gold and the listeners are left
			// untouched.
			if(value >= 0) 
			{
				userItem.Gold = value;
		        if (GoldChangeEvent != null)
		        {
		            GoldChangeEvent(value);
		        }
			}
			else
			{
				Debug.LogError("[UserData] Set Gold error, gold cannot be less than 0");
			}
		}
    }

    public bool IsJustPassLevel
    {
        get
        {
            return userItem.IsJustPassLevel;
        }
        set
        {
            userItem.IsJustPassLevel = value;
            if (DataChangeEvent != null) DataChangeEvent();
        }
    }
	
	public int Hearts  
    { 
		get
		{
			return userItem.Hearts;
		}
    }
	
	public DateTime MostRecentTimeStamp
	{
		get
		{
			return userItem.MostRecentTimeStamp;
		}
		set
		{
			userItem.MostRecentTimeStamp = value;
		}
	}
	
	
	/// <summary>
	/// Returns ExtraHeartSlot when the booster name is among the player's permanent boosters,
	/// otherwise DefaultHeartSlot.
	/// </summary>
	public int GetHeartSlotCount()
	{
		List<string> permanentBoosterList = PPLSDK.PlayerProgressStore.GetPlayerProgress().PermanentBoosterList;
		
		//if contain add heart booster name
		if(permanentBoosterList.Contains(PPLSDKConfig.inst.PlusMaxHeartBoosterName))
		{
			return PPLSDKConfig.inst.ExtraHeartSlot;
		}
		
		//else return default
		return PPLSDKConfig.inst.DefaultHeartSlot;
	}
	
	public bool IsHeartFull()
	{
		return (Hearts >= GetHeartSlotCount());
	}
	
	public TimeSpan GetTimeToNextHeartFulfilment()
	{
		if(!IsHeartFull())
		{
			// The result can be negative when one or more cooldowns have already passed;
			// UpdateHeart treats any value at or below zero as due.
			TimeSpan timeSpan =  MostRecentTimeStamp.AddSeconds(PPLSDKConfig.inst.HeartCooldown) - DateTime.Now;
            return timeSpan;
			
		}
		else
		{
			return TimeSpan.Zero;
		}
	}

    public bool UpdateHeart()
    {
		if(IsHeartFull())
		{
			return false;
		}
		    
		if(GetTimeToNextHeartFulfilment().TotalSeconds <= 0)
		{
			userItem.Hearts++;
			
			// Moves forward by exactly one cooldown rather than to now, so overdue time carries
			// over. With an 1800 s cooldown and a timestamp 3600 s old, this call sets it to 1800
			// s ago, and the next call grants a second heart.
			MostRecentTimeStamp = MostRecentTimeStamp.AddSeconds((double)PPLSDKConfig.inst.HeartCooldown);
            if (HeartAddEvent != null)
            {
                HeartAddEvent(1);
            }
            if (HeartChangeEvent != null)
            {
                HeartChangeEvent(userItem.Hearts);
            }
			if (DataChangeEvent != null) DataChangeEvent();
			
			return true;
		}
		
		return false;
    }
	
	public bool UseHeart(uint NumberOfHeartUse)
	{
		// Refuses to spend more hearts than are held, leaving the count and timestamp unchanged.
		if(NumberOfHeartUse > Hearts)
		{
			Debug.LogError("[UserData] Set Heart error, heart cannot be less than 0");
			return false;
		}
		
		if(IsHeartFull())
		{
			// Regeneration is idle while hearts are full, so the cooldown starts from the moment
			// the first heart is spent.
			MostRecentTimeStamp = DateTime.Now;
		}
		
		userItem.Hearts -= (int)NumberOfHeartUse;
		if (HeartChangeEvent != null)
		{
			HeartChangeEvent(userItem.Hearts);
		}
		if (DataChangeEvent != null) DataChangeEvent();
		return true;
	}
	
	public bool AddHeart(uint NumberOfHeartAdd)
	{
		// Refuses any addition that would exceed the slots. With 5 slots and 4 hearts, adding 2
		// fails and adds nothing.
		if(NumberOfHeartAdd + Hearts > GetHeartSlotCount())
		{
			Debug.Log("[UserData] Heart is already full : " + GetHeartSlotCount());
			return false;
		}
		
		userItem.Hearts += (int)NumberOfHeartAdd;
		
        if (HeartAddEvent != null)
        {
            HeartAddEvent((int)NumberOfHeartAdd);
        }
		
		if (HeartChangeEvent != null)
		{
			HeartChangeEvent(userItem.Hearts);
		}
		if (DataChangeEvent != null) DataChangeEvent();
		
		return true;
	}
	
	
    public void SetHeart(int heart)
    {	
		// An equal value returns early with no events, even if that value is outside the slot
		// range.
		if (userItem.Hearts == heart)
		{
			return;
		}

        userItem.Hearts = heart;
		
		// The stored value is limited to 0 through the slot count before listeners are told.
		userItem.Hearts = Mathf.Clamp(userItem.Hearts, 0, GetHeartSlotCount());
        if (HeartChangeEvent != null)
        {
            HeartChangeEvent(userItem.Hearts);
        }
		if (DataChangeEvent != null) DataChangeEvent();
		
    }

    public void DebugRefillFullHeart()
    {

        // Only debug builds can refill.
        if (!Debug.isDebugBuild)
            return;

        if (HeartAddEvent != null)
        {
            // Listeners get the difference between the slot count and the hearts held before the
            // refill.
            HeartAddEvent(GetHeartSlotCount() - userItem.Hearts);
        }

        userItem.Hearts = GetHeartSlotCount();
        if (HeartChangeEvent != null)
        {
            HeartChangeEvent(userItem.Hearts);
        }

		if (DataChangeEvent != null) DataChangeEvent();
    }
}
