/*
 * Per-row state for the message list: request, sender, selection, picture.
 */
using UnityEngine;

public class MessageItemData : IContinuousListData
{
    public string	id;
    public string	name;
    public Request	request;
	public bool 	isSelected;
	public Texture	profilePic;

}
