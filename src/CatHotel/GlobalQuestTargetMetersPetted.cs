/*
 * Quest goal met once the total petting distance, saved in centimeters, reaches the configured
 * number of meters (10 to 500). Every change is accepted unchanged, and both completion and
 * progress divide the saved total by 100.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetMetersPetted : GlobalQuestTarget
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
				return GlobalQuestTargetType.MetersPetted;
			}
		}

		public override bool IsFinished(long currentSave)
		{
			// 999 saved with a target of 10 is 9.99 m and not finished; 1000 finishes.
			return (currentSave / 100f) >= this.TargetAmount;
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

			localizedString = localizedString.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{
			// convert centimeters to meters and clamp it to target amount, since we show meters 
			var meters = currentValue / 100f;
			// For example, 1234 cm with a target of 10 shows 10.00m / 10m.
			meters = meters > TargetAmount ? TargetAmount : meters;

			return string.Format("{0}m / {1}m", meters.ToStringCulture(2), this.TargetAmount.IntToStringCulture());
		}
	}
}
