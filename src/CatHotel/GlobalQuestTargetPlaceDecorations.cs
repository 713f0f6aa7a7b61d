/*
 * Tracks a quest to place decorations, either of any kind or of one item type chosen in the
 * inspector. Incoming changes pass through unchanged when the type matches or none is chosen.
 * Otherwise the base class decides, given a current value of zero. The quest text switches to a
 * typed variant that names the item type when a type is chosen.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetPlaceDecorations : GlobalQuestTarget
	{
		[SerializeField]
		private DecorationTypeSelector decorationType;

		[SerializeField, Range(1, 1000)]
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
				return GlobalQuestTargetType.UseDecoration;
			}
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			// The enum argument carries the placed decoration's item type as an integer.
			ItemType itemType = (ItemType)enumValue;
			if (this.decorationType.specifyType)
			{
				if (itemType == this.decorationType.itemType)
				{
					return value;
				}
			}
			else
			{
				return value;
			}
			// Reached only when a type is chosen and the placed item is of another type.
			return base.ValidateValueChange(value, enumValue, 0L);
		}

		public override string GetLocalizedString(long currentValue = 0L)
		{
			string text = string.Empty;
			if (this.decorationType.specifyType)
			{
				// The true flag asks for the localization variant that has a {TARGETTYPE}
				// placeholder.
				string questTargetLocalization = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, true);
				text = Localizer.Get(questTargetLocalization, null);
				text = text.Substitute("{TARGETTYPE}", Decoration.GetLocalizedItemTypeName(this.decorationType.itemType));
			}
			else
			{
				string questTargetLocalization = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, false);
				text = Localizer.Get(questTargetLocalization, null);
			}
			text = text.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());
			return text;
		}

		public override string GetProgressString(long currentValue = 0L)
		{
			// Caps the shown progress at the goal, so 12 placed against a goal of 10 reads "10 /
			// 10".
			currentValue = ((currentValue > this.TargetAmount) ? this.TargetAmount : currentValue);
			return string.Format("{0} / {1}", currentValue.LongToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
