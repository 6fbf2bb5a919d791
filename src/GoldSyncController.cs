using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Keeps the game's server told about the gold balance. GoldStore has already changed the local
/// balance when a report is made: each report becomes a GoldTransaction in a queue that is saved in
/// the local storage and sent to the server one at a time, in order. A transaction that fails stays
/// in the queue for the next report or the next start. A Facebook purchase is verified the same way
/// and answers through its onVerify callback. When the queue is empty and the server's answer holds
/// a gold balance, that balance goes out through GoldUpdated.
/// </summary>
public class GoldSyncController
{
	public delegate void GoldUpdatedHandler(int gold);

	public event GoldUpdatedHandler GoldUpdated;

	private const string ITEM_TYPE_HEART = "heart";
	private const string ITEM_TYPE_CHAPTER = "chapter";
	private const string ITEM_TYPE_IN_GAME_BOOSTER = "inGameBooster";
	private const string ITEM_TYPE_PERMANENT_BOOSTER = "permanentBooster";

	private ILocalStorage localStorage;
	private IBackendHandler backendHandler;
	private GoldTransactionList pendingTransactions;
	private GoldTransaction sendingTransaction;
	private Action<bool> initCallback;

	public GoldSyncController(ILocalStorage localStorage, IBackendHandler backendHandler)
	{
		this.localStorage = localStorage;
		this.backendHandler = backendHandler;
		pendingTransactions = localStorage.LoadUserData<GoldTransactionList>(string.Empty, true);
	}

	/// <summary>
	/// Takes over the queue of the previous player on this device and sends everything pending.
	/// onInit (may be null) gets true once the queue is sent or when there is no server, false when
	/// sending failed.
	/// </summary>
	public void init(Action<bool> onInit, ILocalStorage previousPlayerStorage)
	{
		initCallback = onInit;

		if (previousPlayerStorage != null)
		{
			GoldTransactionList oldTransactions = previousPlayerStorage.LoadUserData<GoldTransactionList>(string.Empty, true);
			if (oldTransactions != null && oldTransactions.Count > 0)
			{
				pendingTransactions.MergeWith(oldTransactions);
				oldTransactions.GenerateDefaultData();
				previousPlayerStorage.SaveUserData(oldTransactions, string.Empty);
				saveLocally();
			}
		}

		sendNext();
	}

	public void reportBuyHearts(int hearts)
	{
		queue(new BuyTransactionData(ITEM_TYPE_HEART, new int[] { hearts }).ToJson(), GoldTransactionType.SpendGold);
	}

	public void reportUnlockChapter(int levelId)
	{
		queue(new BuyTransactionData(ITEM_TYPE_CHAPTER, new int[] { levelId }).ToJson(), GoldTransactionType.SpendGold);
	}

	public void reportBuyInGameBooster(string[] boosterNames)
	{
		queue(new BuyTransactionData(ITEM_TYPE_IN_GAME_BOOSTER, boosterNames).ToJson(), GoldTransactionType.SpendGold);
	}

	public void reportBuyPermanentBooster(string boosterName)
	{
		queue(new BuyTransactionData(ITEM_TYPE_PERMANENT_BOOSTER, new string[] { boosterName }).ToJson(), GoldTransactionType.SpendGold);
	}

	public void reportSpendGoldByAmount(int amount, string reason)
	{
		queue(new SpendGoldTransactionData(amount, reason).ToJson(), GoldTransactionType.SpendGoldByAmount);
	}

	public void reportAddGold(int amount, string reason)
	{
		queue(new SpendGoldTransactionData(amount, reason).ToJson(), GoldTransactionType.FreeGold);
	}

	/// <summary>
	/// Asks the server to verify a Facebook payment; onVerify gets whether it is valid.
	/// </summary>
	public void reportFacebookPurchase(string requestId, string signedRequest, Action<bool> onVerify)
	{
		GoldTransaction transaction = new GoldTransaction(new FacebookPurchaseData(signedRequest).ToJson(), GoldTransactionType.BuyGold,
			IWWW2_HttpMethod.POST, new string[] { requestId }, onVerify);
		pendingTransactions.Add(transaction);
		saveLocally();
		sendNext();
	}

	private void queue(string json, GoldTransactionType transactionType)
	{
		pendingTransactions.Add(new GoldTransaction(json, transactionType, IWWW2_HttpMethod.POST));
		saveLocally();
		sendNext();
	}

	private void sendNext()
	{
		if (sendingTransaction != null)
		{
			return;
		}

		if (backendHandler == null || pendingTransactions.Count == 0)
		{
			invokeInitCallback(true);
			return;
		}

		sendingTransaction = pendingTransactions[0];

		if (sendingTransaction.TransactionType == GoldTransactionType.BuyGold)
		{
			new PurchaseTransactionSaver(backendHandler, sendingTransaction.Json, onPurchaseVerified,
				sendingTransaction.httpMethod, sendingTransaction.args).saveToServer();
			return;
		}

		string url = string.Format(getUrl(sendingTransaction.TransactionType), backendHandler.GetUserItemID());
		backendHandler.MakeBackendRequest(url, onSent, sendingTransaction.Json, sendingTransaction.httpMethod);
	}

	private string getUrl(GoldTransactionType transactionType)
	{
		switch (transactionType)
		{
			case GoldTransactionType.SpendGoldByAmount:
				return BackendURL.RemoveGold;
			case GoldTransactionType.FreeGold:
				return BackendURL.AddFreeGold;
			default:
				return BackendURL.BuyItemsWithGold;
		}
	}

	private void onPurchaseVerified(bool success, bool valid)
	{
		GoldTransaction transaction = sendingTransaction;
		sendingTransaction = null;

		if (!success)
		{
			invokeInitCallback(false);
			return;
		}

		pendingTransactions.Remove(transaction);
		saveLocally();

		if (transaction.onVerify != null)
		{
			transaction.onVerify(valid);
		}

		sendNext();
	}

	private void onSent(BackendResult result)
	{
		GoldTransaction transaction = sendingTransaction;
		sendingTransaction = null;

		if (!result.Success)
		{
			invokeInitCallback(false);
			return;
		}

		pendingTransactions.Remove(transaction);
		saveLocally();

		if (pendingTransactions.Count == 0)
		{
			readGoldBalance(result.Body);
		}

		sendNext();
	}

	private void readGoldBalance(string body)
	{
		if (string.IsNullOrEmpty(body) || GoldUpdated == null)
		{
			return;
		}

		try
		{
			Dictionary<string, object> reply = JsonReader.Deserialize(body) as Dictionary<string, object>;
			if (reply != null && reply.ContainsKey("gold") && reply["gold"] != null)
			{
				GoldUpdated(Convert.ToInt32(reply["gold"]));
			}
		}
		catch (Exception)
		{
			// an answer without a readable balance leaves the local one as it is
		}
	}

	private void invokeInitCallback(bool result)
	{
		if (initCallback != null)
		{
			Action<bool> callback = initCallback;
			initCallback = null;
			callback(result);
		}
	}

	private void saveLocally()
	{
		localStorage.SaveUserData(pendingTransactions, string.Empty);
	}
}
