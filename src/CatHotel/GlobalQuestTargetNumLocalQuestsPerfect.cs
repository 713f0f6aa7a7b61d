/*
 * Quest goal for a number of perfect local quests (1 to 100), optionally required in a row. A
 * perfect result adds 1. Any other result gives 0, or -1 in consecutive mode.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetNumLocalQuestsPerfect : GlobalQuestTarget
	{
		[SerializeField, Tooltip("Whether it's necessary to complete the quests in a row or not")]
		private bool consecutive;
		[SerializeField, Range(1, 100)]
		private int questsToComplete = 5;

		public override int TargetAmount
		{
			get
			{
				return this.questsToComplete;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.LocalQuestsPerfect;
			}
		}

		public override long ValidateValueChange(long valueChange, int enumValue, long currentValue = 0)
		{
			if (valueChange > 0)
			{
				return 1;
			}
			else
			{
				// Only consecutive mode turns a non-positive change into -1; otherwise misses give
				// 0 and leave the count as it is.
				return consecutive ? -1 : 0;
			}
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;
			// The consecutive flag selects the in-a-row variant of the text.
			string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, this.consecutive);
			localizedString = Localizer.Get(baseLocalized);

			localizedString = localizedString.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{			
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
