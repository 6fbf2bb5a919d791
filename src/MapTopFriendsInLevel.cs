/*
 * Shows friend pictures in slot order, up to the number of icons, and switches them between a
 * stacked and a spread layout with tweens. Input is locked while a tween runs. The sequence's
 * OnComplete unlocks it and flips isRevealed.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class MapTopFriendsInLevel : MonoBehaviour {

	[SerializeField] List<TopFriendIcon> friendIcons;
	
	private bool isRevealed;
	/// <summary>
	/// Next free icon slot, advanced by AddFriend.
	/// </summary>
	private int iconIdx;
	
	private bool willAcceptInput = true;
	
	
	private void Awake()
	{
		
	}
	
	public void Initialize(int cubeLevel)
	{
		HideAllIcons();
	}

	public void AddFriend(string pSocialId)
	{
		// A full list or an already shown social ID leaves everything unchanged; with 3 slots, a
		// fourth distinct ID is ignored.
		if(iconIdx >= friendIcons.Count)
			return;
		
		TopFriendIcon forSettingIcon = friendIcons[iconIdx];
		
		for(int x = 0; x < friendIcons.Count; x++)
		{
			if(friendIcons[x].socialId == pSocialId)
			{
				return;	
			}
		}
		
		forSettingIcon.socialId = pSocialId;
		DCProfilePicManager.GetInstance().LoadProfilePicture(pSocialId, forSettingIcon.ProfilePic);
		forSettingIcon.Show();
		iconIdx++;
	}
	
	private void HideAllIcons()
	{
		foreach(TopFriendIcon x in friendIcons)
		{
			x.Hide();
		}
	}

	#region Events
	
	public void OnFriendsClick()
	{
		if(!willAcceptInput)
			return;
		
		willAcceptInput = false;
		
		if(isRevealed)
		{
			AnimateHide();
		}
		else
		{
			AnimateReveal();
		}
	}
	
	#endregion
	
	#region Animation
	
	private void AnimateReveal()
	{
		Sequence sequence = new Sequence();
		sequence.ApplyCallback(CallbackType.OnComplete, ()=>{
			willAcceptInput = true;
			isRevealed = true;
		});
		
		int size = friendIcons.Count;
		// Slot 0 never moves. Only visible slots 1 and 2 get reveal tweens, to the side and to the
		// bottom, both inserted at time 0 so they play together.
		for(int i = 1; i < size; i++)
		{
			TopFriendIcon icon = friendIcons[i];
			if(icon.IsVisible())
			{
				if(i == 1)
				{
					sequence.Insert(0, icon.CreateAnimationToSide());
				}
				else if ( i == 2 )
				{
					sequence.Insert(0, icon.CreateAnimationToBottom());
				}
			}
		}
		sequence.Play();
	}
	
	private void AnimateHide()
	{
		Sequence sequence = new Sequence();
		sequence.ApplyCallback(CallbackType.OnComplete, ()=>{
			willAcceptInput = true;
			isRevealed = false;
		});
		
		int size = friendIcons.Count;
		// Hiding sends every visible icon from slot 1 up back to its original place at the same
		// time.
		for(int i = 1; i < size; i++)
		{
			TopFriendIcon icon = friendIcons[i];
			if(icon.IsVisible())
			{
				sequence.Insert(0, icon.CreateAnimationToOriginal());	
			}
		}
		sequence.Play();
	}
	
	#endregion
}
