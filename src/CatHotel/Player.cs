using CatHotel.MiniGames;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Owner of a PlayerRecord: what the player has (credits, inventories, guests) and what the
	/// player does with it (buy items, take in and turn down guests).
	/// </summary>
	public class Player : CachedMonoBehaviour, IPlayer
	{
		[SerializeField]
		private GameObject catPrefab;

		private PlayerRecord record;

		public PlayerRecord Record { get { return record; } }

		protected void SetRecord(PlayerRecord newRecord)
		{
			record = newRecord;
			record.Player = this;
		}

		#region Items
		public bool OwnsItem(SerializableItem item)
		{
			return record.DecorationInventory.Count(item) > 0;
		}

		public bool OwnsItem(MiniGameItem item)
		{
			return record.MiniGameItemInventory.Count(item) > 0;
		}

		public bool CanAffordItem(SerializableItem item)
		{
			return record.Credits >= item.Price;
		}

		public bool CanAffordItem(MiniGameItem item)
		{
			return record.Credits >= item.Price;
		}

		/// <summary>
		/// Buys one of the item: it must be unlocked by the hotel stars, fit in the inventory and
		/// be paid for. Anything else answers why and changes nothing.
		/// </summary>
		public PurchaseResult PurchaseItem(SerializableItem item)
		{
			PurchaseResult check = CheckPurchase(item.StarsToUnlock, record.DecorationInventory.Count(item), item.MaxStackableAmount, item.Price);
			if (check == PurchaseResult.OK)
			{
				record.SpendCredits(item.Price);
				record.AddItems(item, 1);
				OnCreditsSpent(item.Price);
			}
			return check;
		}

		public PurchaseResult PurchaseItem(MiniGameItem item)
		{
			PurchaseResult check = CheckPurchase(item.StarsToUnlock, record.MiniGameItemInventory.Count(item), item.MaxStackableAmount, item.Price);
			if (check == PurchaseResult.OK)
			{
				record.SpendCredits(item.Price);
				record.AddItems(item, 1);
				OnCreditsSpent(item.Price);
			}
			return check;
		}

		private PurchaseResult CheckPurchase(HotelStars starsToUnlock, int owned, int maxStackableAmount, int price)
		{
			if (starsToUnlock > record.HotelStars)
			{
				return PurchaseResult.Locked;
			}
			if (owned >= maxStackableAmount)
			{
				return PurchaseResult.InventoryFull;
			}
			if (record.Credits < price)
			{
				return PurchaseResult.NotEnoughCredits;
			}
			return PurchaseResult.OK;
		}

		public void AddCredits(int amount, bool animate)
		{
			record.AddCredits(amount, animate);
			GlobalQuestManager quests = MonoBehaviourSingleton<GlobalQuestManager>.Instance;
			quests.ProcessValueChange(GlobalQuestTargetType.PlayerMoneyChange, amount);
			quests.ProcessValueChange(GlobalQuestTargetType.MoneyOverTime, amount);
			quests.ProcessValueChange(GlobalQuestTargetType.PlayerMoney, amount);
			CatHotelAchievementsManager.CheckPlayerAchievements(true);
		}

		protected void OnCreditsSpent(int amount)
		{
			GlobalQuestManager quests = MonoBehaviourSingleton<GlobalQuestManager>.Instance;
			quests.ProcessValueChange(GlobalQuestTargetType.PlayerMoneyChange, -amount);
			quests.ProcessValueChange(GlobalQuestTargetType.PlayerMoney, -amount);
		}
		#endregion

		#region Missions
		/// <summary>
		/// Takes the guest in: its record joins the active cats and its cat appears in its box.
		/// </summary>
		public void StartMission(CatRecord catRecord)
		{
			record.AddCat(catRecord);
			SpawnCat(catRecord);
		}

		/// <summary>
		/// Turns the guest down; nothing of it is kept.
		/// </summary>
		public void SkipMission(CatRecord catRecord)
		{
			record.NumSkippedMissions++;
			CatHotelAchievementsManager.NumberOfSkippedMissions++;
		}

		/// <summary>
		/// The cat for a record: made from the cat prefab under the World, registered there, bound
		/// to the record (which links it to its box) and put into its box.
		/// </summary>
		protected CatAgent SpawnCat(CatRecord catRecord)
		{
			World world = World.Instance;
			GameObject catObject = GameObjectPool.Instantiate(catPrefab, world.cachedTransform, world.cachedTransform.position);
			CatAgent cat = catObject.GetComponent<CatAgent>();
			world.RegisterWorldObject(cat);
			cat.UpdateRecord(catRecord);
			cat.WarpToCatBox();
			return cat;
		}

		/// <summary>
		/// The guest leaves: its record is dropped and its cat removed from the World.
		/// </summary>
		protected void RemoveCat(CatRecord catRecord)
		{
			record.RemoveCat(catRecord);
			CatAgent cat = catRecord.CatAgent;
			if (cat)
			{
				World.Instance.RemoveWorldObject(cat);
			}
		}
		#endregion
	}
}
