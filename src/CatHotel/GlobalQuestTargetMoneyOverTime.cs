/*
 * Quest goal for earning an amount of money (1 to 1,000,000) within a number of days (1 to 100),
 * which is exposed through Timelimit. Changes are accepted as given, and completion is left to the
 * base class.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetMoneyOverTime : GlobalQuestTarget
	{
		[SerializeField, Range(1, 1000000)]
		private int money = 1000;
		[SerializeField, Range(1, 100), Tooltip("The amount of time in days")]
		private int time = 5;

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
				return GlobalQuestTargetType.MoneyOverTime;
			}
		}

		public override int Timelimit
		{
			get
			{
				return this.time;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			return value;
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;
			string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType);
			localizedString = Localizer.Get(baseLocalized);

			// Here {TIMELIMIT} gets only the number; no days word is appended.
			localizedString = localizedString.Substitute("{TIMELIMIT}", this.time.IntToStringCulture());
			localizedString = localizedString.Substitute("{TARGETVALUE}", this.money.IntToStringCulture());

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{			
			// Clamped for display, so 1500 of 1000 shows 1000 / 1000.
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
