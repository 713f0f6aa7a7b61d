/*
 * Quest goal for completing local quests (1 to 100), optionally only those of one MissionType
 * chosen through a LocalQuestTypeSelector. Each accepted completion counts as 1, whatever value is
 * passed. When a type is chosen, the text switches to a type-specific variant.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetNumLocalQuestsCompleted : GlobalQuestTarget
	{
		/// <summary>
		/// questType only matters when specifyType is set.
		/// </summary>
		[SerializeField]
		private LocalQuestTypeSelector specificType;
		[SerializeField, Range(1, 100)]
		private int completedLocalQuests = 1;

		public override int TargetAmount
		{
			get
			{
				return this.completedLocalQuests;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.LocalQuestsCompleted;
			}
		}

		/// <summary>
		/// enumValue carries the completed mission's type. Without a filter every event counts 1.
		/// With a filter, a matching type counts 1 and any other type goes to the base class.
		/// </summary>
		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			MissionType missionType = (MissionType)enumValue;

			if (this.specificType.specifyType)
			{
				if (missionType == this.specificType.questType)
				{
					return 1;
				}
			}
			else
			{
				return 1;
			}

			return base.ValidateValueChange(value, enumValue);
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;

			if (this.specificType.specifyType)
			{
				string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, true);
				localizedString = Localizer.Get(baseLocalized);
				localizedString = localizedString.Substitute("{TARGETTYPE}", Mission.GetLocalizedType(this.specificType.questType));
			}
			else
			{
				string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType);
				localizedString = Localizer.Get(baseLocalized);
			}

			localizedString = localizedString.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{			
			// Clamped for display, so 2 of 1 shows 1 / 1.
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
