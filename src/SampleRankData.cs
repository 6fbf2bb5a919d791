/*
 * One leaderboard entry; UpdateData matches entries by id.
 */
using UnityEngine;

public class SampleRankData : IContinuousListData {
	public int rank;
	public int score;
	public string id;
	public string name;
	public Texture profilePic;
}
