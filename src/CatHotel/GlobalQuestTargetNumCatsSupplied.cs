/*
 * Quest goal for supplying cats with one chosen supply type a set number of times (1 to 1000).
 * Positive changes for the matching supply pass through whole; any other change goes to the base
 * class.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetNumCatsSupplied : GlobalQuestTarget
	{
		[SerializeField]
		private SupplyType supply;
		[SerializeField, Range(1, 1000)]
		private int amount = 5;

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.CatsSupplied;
			}
		}

		public override int TargetAmount
		{
			get
			{
				return this.amount;
			}
		}

		public override long ValidateValueChange(long value, int enumValue, long currentValue = 0)
		{
			SupplyType supplyType = (SupplyType) enumValue;

			if (value > 0 && supplyType == this.supply)
			{
				return value;
			}

			return base.ValidateValueChange(value, enumValue);
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;
			// The variant flag is set only for Water, so every other supply type shares the
			// default text.
			string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, supply == SupplyType.Water);
			localizedString = Localizer.Get(baseLocalized);

			localizedString = localizedString.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{			
			// Clamped for display, so 7 of 5 shows 5 / 5.
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
