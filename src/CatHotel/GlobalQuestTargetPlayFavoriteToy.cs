/*
 * Tracks a quest to play with a cat's favorite toy a set number of times. Every value change is
 * accepted as given, and the stored total is shown against the goal, capped at the goal.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetPlayFavoriteToy : GlobalQuestTarget
	{
		/// <summary>
		/// The number of plays needed, from 1 to 100 in the inspector.
		/// </summary>
		[SerializeField, Range(1, 100)]
		private int amountPlayed = 6;

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.PlayFavoriteToy;
			}
		}

		public override int TargetAmount
		{
			get
			{
				return this.amountPlayed;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			// No filtering: the caller's value is taken as the quest change whatever enum or
			// current value comes with it.
			return value;
		}

        #region Operation
        public override string GetLocalizedString(long currentValue = 0L)
        {
            string str = string.Empty;
            string questTargetLocalization = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, false);
            str = Localizer.Get(questTargetLocalization, null);
            str = str.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());
            return str;
        }
        #endregion

        public override string GetProgressString(long currentValue = 0L)
		{
			// For example, 8 plays against the default goal of 6 reads "6 / 6".
			currentValue = ((currentValue > this.TargetAmount) ? this.TargetAmount : currentValue);
			return string.Format("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
