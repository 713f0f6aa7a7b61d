/*
 * Tracks a quest for special grooming, counting either goodies given to cats or special powder
 * used on them, chosen by a flag. Grooming events arrive tagged by an enum argument: 0 for powder
 * and 1 for goodies. ValidateValueChange keeps only the tag that matches the flag. The same flag
 * picks the localization variant.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetSpecialGrooming : GlobalQuestTarget
	{
		[Tooltip("True = Count amount of goodies given to cats\nFalse = Count amount of special powder used on cats"), SerializeField]
		private bool countGoodies;

		[SerializeField, Range(1, 500)]
		private int amount = 5;

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.SpecialGroomed;
			}
		}

		public override int TargetAmount
		{
			get
			{
				return this.amount;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0L)
		{
			// Powder uses tag 0 and goodies use tag 1. A mismatched tag goes to the base class
			// with the real current value, unlike some targets that pass zero.
			if (!this.countGoodies && enumValue == 0)
			{
				return value;
			}
			if (this.countGoodies && enumValue == 1)
			{
				return value;
			}
			return base.ValidateValueChange(value, enumValue, currentValue);
		}

        #region Operation
        public override string GetLocalizedString(long currentValue = 0L)
        {
            string str = string.Empty;
            // Goodie mode requests the true localization variant, powder mode the false one.
            string questTargetLocalization = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, this.countGoodies);
            str = Localizer.Get(questTargetLocalization, null);
            str = str.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());
            return str;
        }
        #endregion

        public override string GetProgressString(long currentValue = 0L)
		{
			// For example, 7 powder uses against a goal of 5 read "5 / 5".
			currentValue = ((currentValue > this.TargetAmount) ? this.TargetAmount : currentValue);
			return string.Format("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
