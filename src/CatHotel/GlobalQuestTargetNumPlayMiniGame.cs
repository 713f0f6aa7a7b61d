/*
 * Quest goal for playing mini-games a number of times (1 to 100), either any mini-game or one
 * chosen MiniGameType. Matching events pass their value through unchanged, and other events go to
 * the base class. When a game is chosen, the localized text names it through MiniGameManager.
 */
using UnityEngine;

namespace CatHotel
{
	using CatHotel.MiniGames;

	public class GlobalQuestTargetNumPlayMiniGame : GlobalQuestTarget
	{
		/// <summary>
		/// Compared against each event's enumValue in ValidateValueChange; None disables the
		/// filter.
		/// </summary>
		[SerializeField]
		private MiniGameType miniGameType;
		[SerializeField, Range(1, 100)]
		private int amountPlayed = 6;

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.PlayMinigame;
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
			MiniGameType miniGameType = (MiniGameType)enumValue;

			// Only events whose enum value matches the chosen mini-game count. With NONE, every
			// mini-game counts.
			if (this.miniGameType == MiniGameType.None || miniGameType == this.miniGameType)
			{
				return value;
			}

			return base.ValidateValueChange (value, enumValue);
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;

			// either target is specific type or with no type
			if (this.miniGameType != MiniGameType.None)
			{
				// The true flag selects the type-specific text, whose {TARGETTYPE} receives the
				// mini-game's name.
				string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, true);
				localizedString = Localizer.Get(baseLocalized);
				localizedString = localizedString.Substitute("{TARGETTYPE}", MiniGameManager.GetLocalizedTargetTypeName(this.miniGameType));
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
			// Clamped for display, so 8 plays with a target of 6 shows 6 / 6.
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
