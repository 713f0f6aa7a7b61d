/*
 * Tracks a quest in which a cat reacts to the teaser with every trick the teaser mini-game can
 * trigger. The quest value is a bit set of TrickType flags. ValidateValueChange adds each trick's
 * flag the first time it is performed. IsFinished compares the bit set against the mini-game's
 * PossibleTricks. The progress text counts possible flags already performed against all possible
 * flags.
 */
using System;
using System.Runtime.CompilerServices;
using CatHotel.MiniGames;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetTeaserReactions : GlobalQuestTarget
	{
		[HideInInspector, SerializeField, Range(1, 1)]
		private int amount = 1;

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
				return GlobalQuestTargetType.TeaserReactions;
			}
		}

		public override bool IsFinished(long currentSave)
		{
			// The mini-game is asked for its PossibleTricks on every check, so the goal follows
			// whatever that mask currently holds.
			TrickType possibleTricks = MiniGameManager.GetMiniGame<MiniGamePlayTeaser>().PossibleTricks;
			// Only the low 32 bits of the saved long are read as trick flags.
			TrickType trickType = (TrickType)((int)currentSave);
			// Finished when every possible trick's bit is set; extra bits are ignored. For
			// example, possible 0b011 and saved 0b111 finish, saved 0b001 does not.
			return (trickType & possibleTricks) == possibleTricks;
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0L)
		{
			// The enum argument is the performed trick's flag, and the current value holds the
			// flags already recorded.
			TrickType trickType = (TrickType)enumValue;
			TrickType performedTricks = (TrickType)((int)currentValue);
			if ((performedTricks & trickType) != trickType)
			{
				// A new trick returns its own flag as the change. For example, recorded 0b001 and
				// trick 0b010 return 2; a repeated trick goes to the base class.
				return (int)trickType;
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
			TrickType possibleTricks = MiniGameManager.GetMiniGame<MiniGamePlayTeaser>().PossibleTricks;
			Array values = Enum.GetValues(typeof(TrickType));
			int performedCount = 0;
			int possibleCount = 0;
			// Stops one short of the end, leaving out the last value, which Enum.GetValues sorts
			// by unsigned magnitude and so is the largest.
			for (int i = 0; i < values.Length - 1;i++)
			{
				TrickType trickType = (TrickType)Convert.ToInt32(values.GetValue(i));
				// Counts a flag as possible only when all of its bits lie inside PossibleTricks.
				if ((trickType & possibleTricks) == trickType)
				{
					possibleCount++;
					// A possible flag counts as performed if any of its bits is set in the current
					// value.
					if (((int)currentValue & (int)trickType) != 0)
					{
						performedCount++;
					}
				}
			}
			return string.Format("{0} / {1}", performedCount.IntToStringCulture(), possibleCount.IntToStringCulture());
		}
	}
}
