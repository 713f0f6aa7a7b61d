/*
 * Tracks a quest to smash items, counting either how many items break or how much they are worth.
 * The caller tags each value with an enum argument: 0 for a count and 1 for a worth. Only values
 * whose tag matches the selected mode are kept. The progress text adds dollar signs in worth mode.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetSmashItems : GlobalQuestTarget
	{
		[SerializeField, Range(1, 10000000)]
		private int targetValue = 5;

		[SerializeField, Tooltip("True = Count amount of items\nFalse = Count worth of items")]
		private bool countAmount = true;

		public override int TargetAmount
		{
			get
			{
				return this.targetValue;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.SmashItems;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0L)
		{
			// Tag 0 carries the number of items, tag 1 their worth. Anything else, or the tag of
			// the mode not selected, counts as zero without asking the base class.
			if (this.countAmount && enumValue == 0)
			{
				return value;
			}
			if (!this.countAmount && enumValue == 1)
			{
				return value;
			}
			return 0L;
		}

        #region Operation
        public override string GetLocalizedString(long currentValue = 0L)
        {
            string str = string.Empty;
            // The flag is inverted, so worth mode asks for the true variant of the localization.
            string questTargetLocalization = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, !this.countAmount);
            str = Localizer.Get(questTargetLocalization, null);
            str = str.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());
            return str;
        }
        #endregion


        public override string GetProgressString(long currentValue = 0L)
		{
			currentValue = ((currentValue > this.TargetAmount) ? this.TargetAmount : currentValue);
			// For example, worth mode with 340 smashed against 500 reads "340 $ / 500 $".
			return string.Format(this.countAmount ? "{0} / {1}" : "{0} $ / {1} $", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
