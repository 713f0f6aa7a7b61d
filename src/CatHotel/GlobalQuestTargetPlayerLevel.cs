/*
 * Tracks a quest to reach a player level between 1 and 36. Values pass through unchanged, and no
 * progress text is shown.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetPlayerLevel : GlobalQuestTarget
	{
		[SerializeField, Range(1, 36)]
		private int reachedLevel = 1;

		public override int TargetAmount
		{
			get
			{
				return this.reachedLevel;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.PlayerLevel;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			// Accepts the reported value as is, with no check against the current one.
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
			// Returns an empty string, so the quest shows only its description and no "x / y"
			// counter.
			return string.Empty;
		}
	}
}
