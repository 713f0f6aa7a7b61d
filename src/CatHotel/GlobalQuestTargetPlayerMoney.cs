/*
 * Tracks a quest about the player's money, either the total earned or the current balance, chosen
 * by a flag. ValidateValueChange filters incoming values by that flag. The flag also picks the
 * localization variant, and progress is shown capped at the goal.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetPlayerMoney : GlobalQuestTarget
	{
		[SerializeField, Range(1, 10000000)]
		private int money = 10000;

		[SerializeField, Tooltip("True = total amount of Money\nFalse = Current amount of Money")]
		private bool total = true;

		public override int TargetAmount
		{
			get
			{
				return this.money;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.PlayerMoney;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0L)
		{
			// In total mode, a negative value goes to the base class instead of being counted.
			if (this.total)
			{
				if (value >= 0L)
				{
					return value;
				}
			}
			else
			{
				// In current-balance mode, every value, negative included, is returned unchanged.
				if (value >= 0L)
				{
					return value;
				}
				return value;
			}
			return base.ValidateValueChange(value, enumValue, 0L);
		}

        #region Operation
        public override string GetLocalizedString(long currentValue = 0L)
        {
            string str = string.Empty;
            // The mode flag picks between the total and current localization variants.
            string questTargetLocalization = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, this.total);
            str = Localizer.Get(questTargetLocalization, null);
            str = str.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());
            return str;
        }
        #endregion

        public override string GetProgressString(long currentValue = 0L)
		{
			// For example, a balance of 15000 against the default 10000 reads "10000 / 10000",
			// formatted for the culture.
			currentValue = ((currentValue > this.TargetAmount) ? this.TargetAmount : currentValue);
			return string.Format("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
