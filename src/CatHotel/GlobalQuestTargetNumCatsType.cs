/*
 * Quest goal for a number of cats (1 to 100) of one CatType. Events whose enumValue equals that
 * type pass their value through unchanged, including zero or negative values. Events for other
 * types go to the base class.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetNumCatsType : GlobalQuestTarget
	{
		[SerializeField]
		private CatType catType;
		[SerializeField, Range(1, 100)]
		private int amountOfCats = 5;

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.CatsOfType;
			}
		}

		public override int TargetAmount
		{
			get
			{
				return this.amountOfCats;
			}
		}

		public CatType CatType
		{
			get
			{
				return this.catType;
			}
		}

		public override long ValidateValueChange(long value, int enumValue, long currentValue = 0)
		{
			CatType catType = (CatType)enumValue;

			if (catType == this.CatType)
			{
				return value;
			}

			return base.ValidateValueChange(value, enumValue);
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;
			string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType);
			localizedString = Localizer.Get(baseLocalized);

			// Only {TARGETTYPE} is substituted here; {TARGETVALUE} is left as it is in the text.
			localizedString = localizedString.Substitute("{TARGETTYPE}", CatRecord.GetLocalizedType(this.catType));

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{			
			// Clamped for display, so 6 of 5 shows 5 / 5.
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
