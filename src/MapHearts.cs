/*
 * Shows a row of heart sprites matching the player's heart count, plus a timer label that is set
 * to fixed placeholder text.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapHearts : MonoBehaviour 
{
	[SerializeField]
	private UILabel timerLabel;
	[SerializeField]
	private List<UISprite> heartsList;
	
	private void Awake()
	{
		
	}
	
	private void OnDestroy()
	{
		this.timerLabel = null;
		
		this.heartsList.Clear();
		this.heartsList = null;
	}
	
	private void Update () 
	{
	}
	
	public void Initialize()
	{
		this.RefreshTimer();
		this.RefreshHearts();
	}
	
	/// <summary>
	/// Sprite i is shown when i+1 &lt;= hearts. With 3 hearts and five sprites, indices 0–2 show
	/// and 3–4 hide; a count above the list size shows them all.
	/// </summary>
	public void RefreshHearts()
	{
		int currentHearts = PlayerProfile.GetInstance().GetHearts();
		
		for (int i=0, n = this.heartsList.Count; i<n ; ++i) 
		{
			if( i+1 <= currentHearts )
			{
				this.heartsList[i].gameObject.SetActive(true);
			}
			else
			{
				this.heartsList[i].gameObject.SetActive(false);
			}
		}
		
	}
	
	private void HideAllHearts()
	{
		int n = this.heartsList.Count;
		for (int i=0; i<n ;++i) 
		{
			this.heartsList[i].gameObject.SetActive(false);
		}
	}
	
	private void RefreshTimer()
	{
		// refresh timer here
		this.timerLabel.text = "00:00";
	}
	
}
