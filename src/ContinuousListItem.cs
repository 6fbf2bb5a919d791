/*
 * A leaderboard row that writes rank, name and score into its labels and sets the profile texture
 * from a SampleRankData.
 */
using UnityEngine;

public class ContinuousListItem : ContinuousListItemAbstract<SampleRankData>
{
	
	[SerializeField]
	private UILabel rankLabel;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private UITexture profilePicTexture;
	[SerializeField]
	private Texture defaultPic;
	
	/// <summary>
	/// Behaviour when the list uses SetData
	/// </summary>
	/// <param name="rankData">
	/// A <see cref="IContinuousListItemData"/>
	/// </param>
	public override void SetData(SampleRankData rankData)
	{
		rankLabel.text = rankData.rank.ToString();
		nameLabel.text = rankData.name;
		scoreLabel.text = rankData.score.ToString();
		// An entry without a picture shows defaultPic.
		profilePicTexture.mainTexture = rankData.profilePic == null ? defaultPic : rankData.profilePic;
	}
}
