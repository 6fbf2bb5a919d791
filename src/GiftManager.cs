/// <summary>
/// The player's gifts (free boosters and the like, by type and level): an inventory kept in the
/// local storage, and a queue of gift transactions sent to the game's server. On creation it takes
/// over the gifts and the pending transactions of the previous player on this device.
/// </summary>
public class GiftManager
{
	private ILocalStorage localStorage;
	private IBackendHandler backendHandler;
	private GiftDataList giftDataList;
	private GiftTransactionList pendingTransactions;
	private GiftTransactionList sendingTransactions;

	public GiftManager(ILocalStorage localStorage, IBackendHandler backendHandler, ILocalStorage previousPlayerStorage)
	{
		this.localStorage = localStorage;
		this.backendHandler = backendHandler;

		giftDataList = localStorage.LoadUserData<GiftDataList>(string.Empty, true);
		pendingTransactions = localStorage.LoadUserData<GiftTransactionList>(string.Empty, true);
		if (pendingTransactions.addGifts == null || pendingTransactions.useGifts == null)
		{
			pendingTransactions.GenerateDefaultData();
		}

		if (previousPlayerStorage != null)
		{
			mergePreviousPlayer(previousPlayerStorage);
		}

		sendPendingTransactions();
	}

	/// <summary>
	/// Gives the player quantity gifts of giftType (for one level, or for any level when levelId is null).
	/// </summary>
	public void AddGift(string giftType, int? levelId, int quantity)
	{
		if (quantity <= 0)
		{
			return;
		}

		GiftData gift = giftDataList.Find(g => g.GiftType == giftType && g.LevelId == levelId);
		if (gift != null)
		{
			gift.Quantity += quantity;
		}
		else
		{
			giftDataList.Add(new GiftData { GiftType = giftType, LevelId = levelId, Quantity = quantity });
		}

		for (int i = 0; i < quantity; i++)
		{
			pendingTransactions.CreateAddGift(giftType, levelId);
		}

		saveLocally();
		sendPendingTransactions();
	}

	private void mergePreviousPlayer(ILocalStorage previousPlayerStorage)
	{
		GiftDataList oldGifts = previousPlayerStorage.LoadUserData<GiftDataList>(string.Empty, true);
		if (oldGifts != null && oldGifts.Count > 0)
		{
			giftDataList.MergeWith(oldGifts);
			oldGifts.GenerateDefaultData();
			previousPlayerStorage.SaveUserData(oldGifts, string.Empty);
		}

		GiftTransactionList oldTransactions = previousPlayerStorage.LoadUserData<GiftTransactionList>(string.Empty, true);
		if (oldTransactions != null && oldTransactions.addGifts != null && oldTransactions.useGifts != null && !oldTransactions.IsEmpty)
		{
			pendingTransactions.MergeWith(oldTransactions);
			oldTransactions.GenerateDefaultData();
			previousPlayerStorage.SaveUserData(oldTransactions, string.Empty);
		}

		saveLocally();
	}

	private void sendPendingTransactions()
	{
		if (backendHandler == null || sendingTransactions != null || pendingTransactions.IsEmpty)
		{
			return;
		}

		sendingTransactions = pendingTransactions;
		pendingTransactions = new GiftTransactionList();
		pendingTransactions.GenerateDefaultData();

		string url = string.Format(BackendURL.Gift, backendHandler.GetUserItemID());
		backendHandler.MakeBackendRequest(url, onSent, sendingTransactions, IWWW2_HttpMethod.POST, null);
	}

	private void onSent(BackendResult result)
	{
		if (!result.Success)
		{
			// keep them for the next try
			sendingTransactions.MergeWith(pendingTransactions);
			pendingTransactions = sendingTransactions;
		}
		sendingTransactions = null;
		saveLocally();

		if (result.Success)
		{
			sendPendingTransactions();
		}
	}

	private void saveLocally()
	{
		localStorage.SaveUserData(giftDataList, string.Empty);
		GiftTransactionList toSave = pendingTransactions;
		if (sendingTransactions != null)
		{
			toSave = new GiftTransactionList();
			toSave.GenerateDefaultData();
			toSave.MergeWith(sendingTransactions);
			toSave.MergeWith(pendingTransactions);
		}
		localStorage.SaveUserData(toSave, string.Empty);
	}
}
