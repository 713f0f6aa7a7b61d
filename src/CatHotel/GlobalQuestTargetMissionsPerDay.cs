/*
 * Quest goal for completing a number of local missions (1 to 6) within a limit given in days,
 * which is exposed through Timelimit. Every change is accepted as given, and completion is left to
 * the base class.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetMissionsPerDay : GlobalQuestTarget
	{
		[SerializeField, Range(1, 6)]
		private int missions = 3;
		[SerializeField, Tooltip("The amount of time in days")]
		private int time = 1;

		public override int TargetAmount
		{
			get
			{
				return this.missions;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.LocalQuestsPerDay;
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

			// {TIMELIMIT} is the day count with the localized days word appended directly, with no
			// separator added here.
			localizedString = localizedString.Substitute("{TIMELIMIT}", this.time.IntToStringCulture() + Localizer.Get("Mission.Progress.Days"));
			localizedString = localizedString.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{	
			// Progress past the target shows as the target, so 4 of 3 shows 3 / 3.
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
