/*
 * Tracks a quest to pay out or collect a set amount of money, depending on a flag. Money changes
 * arrive as signed values: payments are negative and income is nonnegative. ValidateValueChange
 * keeps only the direction being counted, and always as a positive amount. The flag also picks the
 * localization variant.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetPlayerMoneyChange : GlobalQuestTarget
	{
		[SerializeField, Range(1, 10000000)]
		private int money = 1000;

		[SerializeField, Tooltip("True = Money paid will be counted\nFalse = Money collected will be counted")]
		private bool consume = true;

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
				return GlobalQuestTargetType.PlayerMoneyChange;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0L)
		{
			// When counting payments, only negative changes count, turned positive, so a payment
			// of -250 adds 250. Math.Abs throws OverflowException for long.MinValue.
			if (this.consume)
			{
				if (value < 0L)
				{
					return Math.Abs(value);
				}
			}
			else if (value >= 0L)
			{
				return value;
			}
			// Changes in the other direction, such as income while counting payments, are left to
			// the base class.
			return base.ValidateValueChange(value, enumValue, 0L);
		}

        #region Operation
        public override string GetLocalizedString(long currentValue = 0L)
        {
            string str = string.Empty;
            string questTargetLocalization = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, this.consume);
            str = Localizer.Get(questTargetLocalization, null);
            str = str.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());
            return str;
        }
        #endregion

        public override string GetProgressString(long currentValue = 0L)
		{
			// Caps the shown amount at the goal, so 1200 paid against 1000 reads "1000 / 1000".
			currentValue = ((currentValue > this.TargetAmount) ? this.TargetAmount : currentValue);
			return string.Format("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
