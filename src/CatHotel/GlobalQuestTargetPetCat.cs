/*
 * Tracks a quest to pet one cat a set number of times. Pets are kept per box in slots 1 to 6 of
 * the packed quest value. ValidateValueChange turns each pet into a 1 in the pet box's slot.
 * IsFinished succeeds when any single slot equals the goal, and the progress text shows the
 * largest slot.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetPetCat : GlobalQuestTarget
	{
		/// <summary>
		/// The goal, limited in the inspector to 1 through 9, which matches the slot limit checked
		/// in ValidateValueChange.
		/// </summary>
		[SerializeField, Range(1, 9)]
		private int amount = 5;

		public override int TargetAmount
		{
			get
			{
				return this.amount;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.PetXTimes;
			}
		}

		public override int Timelimit
		{
			get
			{
				return 1;
			}
		}

		public override bool IsFinished(long currentSave)
		{
			for (int i = 1; i <= 6;i++)
			{
				// Needs an exact match, so a slot that has gone past the goal does not finish the
				// quest here.
				if (currentSave.GetValueAtIndex(i, 1) == this.TargetAmount)
				{
					return true;
				}
			}
			return false;
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			// A box number outside 1 to 6 adds nothing.
			if (enumValue > 6 || enumValue < 1)
			{
				return 0L;
			}
			long valueAtIndex = currentValue.GetValueAtIndex(enumValue,1);
			// A slot below 9 gets a 1 in that slot, ignoring the value passed in; a full slot
			// falls through to the base class.
			if (valueAtIndex < 9)
			{
				return 1L.ToIndexedValue(enumValue, 1);
			}
			return base.ValidateValueChange(value, enumValue, currentValue);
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
			// Shows the best single box. For example, slots holding 2, 4 and 0 with a goal of 5
			// give "4 / 5"; a slot at 7 would be capped to "5 / 5".
			int mostPets = 0;
			for (int i = 1; i <= 6;i++)
			{
				if (currentValue.GetValueAtIndex(i, 1) > mostPets)
				{
					mostPets = (int)currentValue.GetValueAtIndex(i, 1);
				}
			}
			mostPets = ((mostPets > this.TargetAmount) ? this.TargetAmount : mostPets);
			return string.Format("{0} / {1}", mostPets.IntToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
