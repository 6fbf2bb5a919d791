/*
 * Holds the gold, tickets, times and system message read from the user items response.
 */
using System;

public class PlayerItems
{
	public DateTime lastTicketAdded;
	public DateTime currentTime;
	public string systemMessage;
	public int gold;
	public int ticket;
}
