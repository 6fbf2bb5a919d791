/*
 * Plain holder for a lotto's status, result and end time; the end time defaults to the UTC time at
 * creation.
 */
using System;
using UnityEngine;

public class LottoResult
{
	public enum LottoStatus
	{
		NoLotto,
		Pending,
		Finished
	}
	
	public LottoStatus Status;
	public bool Result;
	public DateTime EndTime = DateTime.UtcNow;
}
