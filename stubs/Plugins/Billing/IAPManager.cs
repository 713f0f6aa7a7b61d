// Stand-in for the billing service (store connection, prices, purchases): it knows no products and answers unpaid.
using System;
using UnityEngine;

/// <summary>
/// The store as the game sees it. This stand-in connects at once, has no product data (no titles,
/// no prices) and answers every purchase as not paid. Only a test's own call to
/// <see cref="SetPurchaseAnswer"/> can make purchases come back paid; nothing in the game or the
/// start calls it.
/// </summary>
public class IAPManager : Singleton<IAPManager>
{
	private static bool answerPaid;

	private bool isConnected;

	/// <summary>sku, paid: raised once for every purchase when the store has answered.</summary>
	public event Action<string, bool> OnPurchaseFinished;

	public event Action OnPurchaseRestoreFinishedEvent;

	/// <summary>Raised when a store transaction starts.</summary>
	public event Action OnShowProgress;

	/// <summary>Raised when a store transaction has ended.</summary>
	public event Action OnHideProgress;

	public IAPManager()
	{
		TryConnect();
	}

	public bool IsConnected
	{
		get { return isConnected; }
	}

	/// <summary>
	/// Stand-in only, for tests: the answer every later purchase gets (true = paid).
	/// </summary>
	public static void SetPurchaseAnswer(bool paid)
	{
		answerPaid = paid;
	}

	public void TryConnect()
	{
		isConnected = true;
	}

	/// <summary>
	/// Buys one unit of the product; the answer comes through OnPurchaseFinished.
	/// </summary>
	public void PurchaseItem(string sku)
	{
		if (OnShowProgress != null)
			OnShowProgress();
		bool paid = isConnected && answerPaid;
		Debug.Log("IAPManager: purchase of " + sku + (paid ? " paid" : " not paid"));
		if (OnPurchaseFinished != null)
			OnPurchaseFinished(sku, paid);
		if (OnHideProgress != null)
			OnHideProgress();
	}

	/// <summary>
	/// Restores earlier purchases of owned products; this store holds none.
	/// </summary>
	public void RestoreTransactions()
	{
		if (OnShowProgress != null)
			OnShowProgress();
		Debug.Log("IAPManager: restore, no purchases to restore");
		if (OnPurchaseRestoreFinishedEvent != null)
			OnPurchaseRestoreFinishedEvent();
		if (OnHideProgress != null)
			OnHideProgress();
	}

	/// <summary>
	/// The store's data of a product. False when the store does not know it (always, here).
	/// </summary>
	public bool TryGetIAPData(string sku, out string productSku, out string title, out string price)
	{
		productSku = sku;
		title = string.Empty;
		price = string.Empty;
		return false;
	}

	/// <summary>
	/// The product's price as a number string. False when the store does not know it (always, here).
	/// </summary>
	public bool GetPriceValue(string sku, out string price)
	{
		price = string.Empty;
		return false;
	}
}
