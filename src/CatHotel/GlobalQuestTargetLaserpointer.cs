/*
 * Quest goal for laser pointer play, set per instance to count either distance or obstacles hit.
 * In meter mode the saved value is in centimeters: changes are accepted as given, and completion
 * and progress divide by 100. In obstacle mode the change passed on is the enumValue argument,
 * completion is left to the base class, and a different localization variant is requested.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetLaserpointer : GlobalQuestTarget
	{
		[SerializeField, Range(1, 10000)]
		private int targetValue = 5;
		[SerializeField, Tooltip("True = Count meters walked\nFalse = Count amount of obstacles hit")]
		private bool countMeters = true;

		public override int TargetAmount
		{
			get
			{
				return this.targetValue;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.LaserpointerTarget;
			}
		}

		/// <summary>
		/// For example, 550 saved with a target of 5 gives 5.5 m, which finishes the goal.
		/// </summary>
		public override bool IsFinished(long currentSave)
		{
			if (this.countMeters)
			{
				//convert centimeter to meters
				return currentSave / 100f >= this.TargetAmount;
			}

			return base.IsFinished(currentSave);
		}

		public override long ValidateValueChange(long value = 0, int enumValue = 0, long currentValue = 0)
		{
			// When counting obstacles, value is ignored and enumValue becomes the change.
			if (this.countMeters)
			{
				return value;
			}
			else
			{
				return enumValue;
			}
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;
			// The flag asks for the obstacle variant of the text whenever meters are not counted.
			string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, !this.countMeters);
			localizedString = Localizer.Get(baseLocalized);

			localizedString = localizedString.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{
			if (this.countMeters)
			{
				// convert centimeters to meters and clamp it to target amount, since we show meters 
				var meters = currentValue / 100f;
				// For example, 730 cm with a target of 5 shows 5.00m / 5m.
				meters = Mathf.Clamp(meters, 0, TargetAmount);

				return string.Format("{0}m / {1}m", meters.ToStringCulture(2), this.TargetAmount.IntToStringCulture());
			}
			else
			{
				// The obstacle count is kept within 0 and the target before display.
				currentValue = Mathf.Clamp((int)currentValue, 0, this.TargetAmount);
				return string.Format("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
			}
		}
	}
}
