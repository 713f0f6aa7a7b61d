/*
 * Quest goal for curing cats, either of any disease or of one chosen CatHealthType (1 to 100
 * cures). Each qualifying event counts as exactly 1. When a disease is chosen, the text uses the
 * specific variant with that disease's name.
 */
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetNumCatsCured : GlobalQuestTarget
	{
		[SerializeField, Tooltip("None\t= any type of disease counts\nDisease\t= cure selected disease x times")]
		private CatHealthType specificDisease;
		[SerializeField, Range(1, 100)]
		private int catsCured = 1;

		public override int TargetAmount
		{
			get
			{
				return this.catsCured;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.CatsCured;
			}
		}

		/// <summary>
		/// enumValue carries the cured disease. With None configured, a positive change counts 1
		/// and any other counts 0. With a disease set, a matching event counts 1 even when
		/// valueChange is 0 or negative, and other diseases go to the base class.
		/// </summary>
		public override long ValidateValueChange(long valueChange, int enumValue, long currentValue = 0)
		{
			CatHealthType healthType = (CatHealthType)enumValue;

			if (this.specificDisease == CatHealthType.None)
			{
				return valueChange > 0 ? 1 : 0;
			}
			else if (healthType == this.specificDisease)
			{
				return 1;
			}
			else
			{
				return base.ValidateValueChange(valueChange, enumValue);
			}
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;

			// The true flag selects the disease-specific text, whose {TARGETTYPE} is filled with
			// the disease name.
			if (this.specificDisease != CatHealthType.None)
			{
				string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, true);
				localizedString = Localizer.Get(baseLocalized);
				localizedString = localizedString.Substitute("{TARGETTYPE}", CatRecord.GetLocalizedType(this.specificDisease));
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
			// Clamped for display, so 3 cures with a target of 2 shows 2 / 2.
			currentValue = currentValue > TargetAmount ? TargetAmount : currentValue;
			return string.Format ("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
