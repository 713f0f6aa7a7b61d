using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Holds the items sold through the store and gives the player what a paid purchase bought.
	/// Items the player has not seen in the shop yet count as new.
	/// </summary>
	public class IAPItemManager : MonoBehaviourSingleton<IAPItemManager>
	{
		[SerializeField]
		private AbstractIAPItem[] items;

		public AbstractIAPItem[] Items { get { return items; } }

		protected override void OnAwake()
		{
			base.OnAwake();
			IAPManager.Instance.OnPurchaseFinished += HandlePurchaseFinishedEvent;
		}

		protected override void OnShutdown()
		{
			base.OnShutdown();
			IAPManager.Instance.OnPurchaseFinished -= HandlePurchaseFinishedEvent;
		}

		/// <summary>
		/// Number of available items the player has not seen yet.
		/// </summary>
		public int GetNumberOfNewIAPItems()
		{
			int count = 0;
			for (int i = 0; i < items.Length; ++i)
			{
				if (items[i].IsAvailable && items[i].IsNew)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Marks every item as seen.
		/// </summary>
		public void ResetNewIAPItems()
		{
			for (int i = 0; i < items.Length; ++i)
			{
				items[i].IsNew = false;
			}
		}

		private void HandlePurchaseFinishedEvent(string sku, bool success)
		{
			if (!success)
			{
				return;
			}
			for (int i = 0; i < items.Length; ++i)
			{
				if (items[i].SKU == sku)
				{
					items[i].OnPurchased();
					return;
				}
			}
			Debug.LogError("IAPItemManager: paid purchase of unknown sku " + sku);
		}
	}
}
