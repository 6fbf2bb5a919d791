/*
 * Holds the player's hearts, gold, just-passed-level flag and the timestamp that heart
 * regeneration counts from. A new instance starts with 5 hearts, no gold and the local current
 * time.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class UserItem : IUserData
{
	public UserItem()
	{
		Hearts = 5;
		Gold = 0;
		IsJustPassLevel = false;
		MostRecentTimeStamp = DateTime.Now;
	}
	
	public int Hearts;
	public int Gold;
	public bool IsJustPassLevel;
	public DateTime MostRecentTimeStamp;
	
	/// <summary>
	/// Overwrites the fields in place, so any controller that wraps this same instance sees the new
	/// values.
	/// </summary>
	public void Copy(UserItem userItem)
	{
		Hearts = userItem.Hearts;
		Gold = userItem.Gold;
		IsJustPassLevel = userItem.IsJustPassLevel;
		MostRecentTimeStamp = userItem.MostRecentTimeStamp;
	}
	
	public void GenerateDefaultData()
	{
		
	}
}
