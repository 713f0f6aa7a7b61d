using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// A pack of coins (credits). It can be bought any number of times; each paid purchase credits
	/// its coins to the local player.
	/// </summary>
	public class IAPItemCoinpack : AbstractIAPItem
	{
		[SerializeField]
		private int coinAmount;

		public int CoinAmount { get { return coinAmount; } }

		public override bool IsPurchased { get { return false; } }

		public override void OnPurchased()
		{
			LocalPlayer.Instance.AddCredits(coinAmount, true);
			LocalPlayer.Instance.SavePlayer();
		}
	}
}
