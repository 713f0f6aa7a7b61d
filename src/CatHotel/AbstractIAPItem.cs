using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// An item sold through the store (in-app purchase), identified by its store SKU. The shop shows
	/// its image, price and banner flags; the store's prices are compared with the reference price
	/// (BaseValue) to show a sale. Whether the player has seen a new item is kept in the player prefs.
	/// </summary>
	public abstract class AbstractIAPItem : ScriptableObject
	{
		[SerializeField]
		private string sku;

		[SerializeField]
		private SerializedSprite image;

		[SerializeField]
		private bool available = true;

		[SerializeField]
		private bool mostPopular;

		[SerializeField]
		private bool bestValue;

		[SerializeField]
		private bool isNew;

		[SerializeField]
		private float baseValue;

		[SerializeField]
		private string baseValueString = "0";

		/// <summary>Store id of the item.</summary>
		public string SKU { get { return sku; } }

		public SerializedSprite Image { get { return image; } }

		/// <summary>True when the item is owned and cannot be bought again.</summary>
		public abstract bool IsPurchased { get; }

		public bool IsAvailable { get { return available; } }

		public bool IsMostPopular { get { return mostPopular; } }

		public bool IsBestValue { get { return bestValue; } }

		/// <summary>
		/// True for an item marked new until the player has seen it in the shop once.
		/// </summary>
		public bool IsNew
		{
			get { return isNew && PlayerPrefs.GetInt("IAPItem.Seen." + sku, 0) == 0; }
			set { PlayerPrefs.SetInt("IAPItem.Seen." + sku, value ? 0 : 1); }
		}

		/// <summary>
		/// Reference price as a number; 0 while no store price has been seen.
		/// </summary>
		public float BaseValue
		{
			get { return baseValue; }
			set { baseValue = value; }
		}

		/// <summary>
		/// Reference price as the store shows it; "0" while no store price has been seen.
		/// </summary>
		public string BaseValueString
		{
			get { return baseValueString; }
			set { baseValueString = value; }
		}

		/// <summary>
		/// Gives the player what was bought; called once for each paid purchase of this item.
		/// </summary>
		public abstract void OnPurchased();
	}
}
