/*
 * Quest goal for cleaning a number of litter boxes (1 to 500). Positive changes pass through as
 * given. Zero or negative changes go to the base class together with the current value.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetNumLitterBoxesCleaned : GlobalQuestTarget
	{
		[SerializeField, Range(1, 500)]
		private int amount = 5;

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.LitterBoxesCleaned;
			}
		}

		public override int TargetAmount
		{
			get
			{
				return this.amount;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			if (value > 0)
			{
				return value;
			}
			else
			{
				return base.ValidateValueChange(value, enumValue, currentValue);
			}
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;
			string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType);
			localizedString = Localizer.Get(baseLocalized);

			localizedString = localizedString.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{			
			// Clamped for display, so 9 cleanings with a target of 5 shows 5 / 5.
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
