using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// The global quest target that measures when after each day the player has groomed the specified amount of meters.
	/// </summary>
	public class GlobalQuestTargetMetersGroomed : GlobalQuestTarget
	{
		[SerializeField, Range(10, 500)]
		private int meters = 10;

		public override int TargetAmount
		{
			get
			{
				return this.meters;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.MetersGroomed;
			}
		}

		public override bool IsFinished(long currentSave)
		{
			// Example: a save of 1000 cm is 10 m, which meets a 10 m target.
			return (currentSave / 100f) >= this.TargetAmount;
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			// Every change is passed through unfiltered.
			return value;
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
			// convert centimeters to meters and clamp it to target amount, since we show meters 
			var meters = currentValue / 100f;
			// Capped at the target so the shown distance never exceeds it.
			meters = meters > TargetAmount ? TargetAmount : meters;

			return string.Format("{0}m / {1}m", meters.ToStringCulture(2), this.TargetAmount.IntToStringCulture());
		}
	}
}
