/*
 * Renders one message row. SetData caches the row data, fills the name, selection toggle and
 * picture, then builds the message text and icon from the attached request. A toggle change writes
 * its state back into the cached data, so the selection survives when the row is filled again. It
 * then asks the uMapMessages component on the object tagged MessagesTagUI to refresh its check-all
 * toggle. UpdateProfilePic reads the cached data, so it follows SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine;

public class MessageItemUI : MonoBehaviour 
{
    [SerializeField]
    private Text 	senderName;
    [SerializeField]
    private Text 	senderMessage;
	[SerializeField]
	private Toggle	toggle;
	
	//Resource icons
	[SerializeField]
	private Image heartIcon;
	[SerializeField]
	private Image resourceIconCoralReefs;
	[SerializeField]
	private Image resourceIconPearls;
	[SerializeField]
	private Image resourceIconShells;
	
	//Profile pic
	[SerializeField]
	private RawImage profilePic;
	

    private MessageItemData 		cachedItemData;
	public  MessageItemData 		CachedItemData { get { return cachedItemData; } }

	public void 		SetData(MessageItemData itemData) 
	{
	    cachedItemData 			= itemData;
	    senderName.text 		= itemData.name;
		toggle.isOn 			= itemData.isSelected;
		UpdateProfilePic();
		
		// A row without a request keeps the placeholder text and skips the icon update, so icons
		// left by a previously shown row stay as they were.
		if(itemData.request == null)
		{
			senderMessage.text = "insert placeholder message here";
			return;
		}
		
		// Action types other than Ask and Send leave the message text as the row last showed it.
		switch (itemData.request.actionType)
		{
			case Request.RequestActionType.Ask:
				senderMessage.text = "Asks you for a " + GetStringEquivalent(itemData.request.itemType);
				break;
			case Request.RequestActionType.Send:
				senderMessage.text = "Sends you a " + GetStringEquivalent(itemData.request.itemType);
				break;
		}
		
		ChangeMessageIcon(itemData.request.itemType);
	}
	
	public void UpdateProfilePic ()
	{
		if (cachedItemData.profilePic != null)
		{
			profilePic.texture = cachedItemData.profilePic;
		}
	}
	
	public void ToggleTheToggle (bool pIsOn)
	{
		toggle.isOn = pIsOn;
		OnToggleChange();
	}
	
	public void OnToggleChange ()
	{
		if (cachedItemData != null)
		{
			cachedItemData.isSelected = toggle.isOn;
		}
		
		// The container is looked up by tag on every change. If it or its component is missing,
		// the selection is still stored but the check-all toggle isn't refreshed.
		GameObject msgListCont = GameObject.FindGameObjectWithTag ("MessagesTagUI");
		if (msgListCont == null)
		{
			return;
		}
		
		uMapMessages mapMsg = msgListCont.GetComponent<uMapMessages>();
		if (mapMsg == null)
		{
			return;
		}
		
		mapMsg.UpdateCheckAllToggle ();
	}
	
	private string GetStringEquivalent(Request.ItemType itemType)
	{
		switch (itemType)
		{
			case Request.ItemType.Heart:
				return "Heart";
				
			case Request.ItemType.MapPiece:
				return "Map Piece";
				
		}
		
		// Item types other than Heart and MapPiece give an empty name, so a Pearls send reads
		// "Sends you a ".
		return string.Empty;
	}
	
	private void ChangeMessageIcon (Request.ItemType itemType)
	{
		// Every icon is hidden first so at most one stays visible; MapPiece and any type other
		// than Heart or Pearls end with no icon.
		heartIcon.gameObject.SetActive(false);
		resourceIconCoralReefs.gameObject.SetActive(false);
		resourceIconPearls.gameObject.SetActive(false);
		resourceIconShells.gameObject.SetActive(false);
		
		switch (itemType)
		{
			case Request.ItemType.Heart:
				heartIcon.gameObject.SetActive(true);
				break;
				
			case Request.ItemType.Pearls:
				resourceIconPearls.gameObject.SetActive(true);
				break;
		}
	}
	
}
