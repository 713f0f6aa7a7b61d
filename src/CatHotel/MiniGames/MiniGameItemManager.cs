using System.Collections.Generic;
using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// Holds every mini-game item asset (care and medical sets, teasers, laser-pointer toys and
	/// smasher items) and looks them up by kind and sub-type.
	/// </summary>
	public class MiniGameItemManager : MonoBehaviourSingleton<MiniGameItemManager>
	{
		[SerializeField]
		private List<CareItem> careItems;

		[SerializeField]
		private List<MedicalItem> medicalItems;

		[SerializeField]
		private List<TeaserItem> teaserItems;

		[SerializeField]
		private List<LaserpointerItem> laserpointerItems;

		[SerializeField]
		private List<SmasherItem> smasherItems;

		public List<CareItem> CareItems { get { return careItems; } }
		public List<MedicalItem> MedicalItems { get { return medicalItems; } }
		public List<TeaserItem> TeaserItems { get { return teaserItems; } }
		public List<LaserpointerItem> LaserpointerItems { get { return laserpointerItems; } }
		public List<SmasherItem> SmasherItems { get { return smasherItems; } }

		/// <summary>
		/// Null when no care set of this type exists.
		/// </summary>
		public CareItem GetCareItem(CareItemType type)
		{
			for (int i = 0; i < careItems.Count; ++i)
			{
				if (careItems[i] && careItems[i].ItemType == type)
					return careItems[i];
			}
			return null;
		}

		public MedicalItem GetMedicalItem(MedicalItemType type)
		{
			for (int i = 0; i < medicalItems.Count; ++i)
			{
				if (medicalItems[i] && medicalItems[i].ItemType == type)
					return medicalItems[i];
			}
			return null;
		}

		public SmasherItem GetSmasherItem(SmasherItemType type)
		{
			for (int i = 0; i < smasherItems.Count; ++i)
			{
				if (smasherItems[i] && smasherItems[i].ItemType == type)
					return smasherItems[i];
			}
			return null;
		}

		/// <summary>
		/// All items of one kind; an unknown kind gives an empty array.
		/// </summary>
		public MiniGameItem[] GetItemsByType(MiniGameItemType type)
		{
			List<MiniGameItem> result = new List<MiniGameItem>();
			switch (type)
			{
			case MiniGameItemType.CareItem:
				result.AddRange(careItems.ToArray());
				break;
			case MiniGameItemType.MedicalItem:
				result.AddRange(medicalItems.ToArray());
				break;
			case MiniGameItemType.TeaserItem:
				result.AddRange(teaserItems.ToArray());
				break;
			case MiniGameItemType.LaserpointerItem:
				result.AddRange(laserpointerItems.ToArray());
				break;
			case MiniGameItemType.SmasherItem:
				result.AddRange(smasherItems.ToArray());
				break;
			}
			return result.ToArray();
		}

		/// <summary>
		/// Counts the items unlocked at these stars that the player can still add to the inventory
		/// and can pay for (the shop button's badge).
		/// </summary>
		public int GetNumberOfAffordableItems(HotelStars stars)
		{
			int count = 0;
			foreach (MiniGameItemType type in new MiniGameItemType[] { MiniGameItemType.CareItem, MiniGameItemType.MedicalItem, MiniGameItemType.TeaserItem, MiniGameItemType.LaserpointerItem, MiniGameItemType.SmasherItem })
			{
				MiniGameItem[] items = GetItemsByType(type);
				for (int i = 0; i < items.Length; ++i)
				{
					MiniGameItem item = items[i];
					if (item && item.StarsToUnlock <= stars
					    && LocalPlayer.Instance.Record.MiniGameItemInventory.Count(item) < item.MaxStackableAmount
					    && LocalPlayer.Instance.CanAffordItem(item))
					{
						++count;
					}
				}
			}
			return count;
		}
	}
}
