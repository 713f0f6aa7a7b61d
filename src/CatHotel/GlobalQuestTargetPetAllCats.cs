/*
 * Tracks a quest to pet every cat. Pet events reach ValidateValueChange with a box number from 1
 * to 6, and each comes back as a 1 placed in that box's slot of the packed quest value. IsFinished
 * and GetProgressString then count the nonzero slots. The goal shown to the player is the number
 * of CatAgent objects in the scene, but completion compares against the player's record of active
 * cats.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetPetAllCats : GlobalQuestTarget
	{
		[SerializeField, Range(1, 1), HideInInspector]
		private int amount = 1;

		public override int TargetAmount
		{
			get
			{
				// Scans the scene every time it is read, so the shown goal follows cats as they
				// appear or disappear.
				return FindObjectsOfType<CatAgent>().Length;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.PetAllCats;
			}
		}

		public override int Timelimit
		{
			get
			{
				return 1;
			}
		}

		public override bool IsFinished(long currentSave)
		{
			int pettedCount = 0;
			// The slots 1 to 6 that ValidateValueChange fills, one per cat box.
			for (int i = 1; i <= 6;i++)
			{
				if (currentSave.GetValueAtIndex(i,1)>0L)
				{
					pettedCount++;
				}
			}
			// Finished once at least as many boxes hold a petted cat as cats are active, so a petted
			// cat that has left still counts.
			return LocalPlayer.Instance.Record.ActiveCats.Count <= pettedCount;
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			// A box number outside 1 to 6 adds nothing to the quest value.
			if (enumValue > 6 || enumValue < 1)
			{
				return 0L;
			}
			long valueAtIndex = currentValue.GetValueAtIndex(enumValue,1);
			// Below 9, the change is a 1 placed in this box's slot, whatever value was passed in;
			// at 9 or more the base class decides.
			if (valueAtIndex < 9)
			{
				return 1L.ToIndexedValue(enumValue,1);
			}
			return base.ValidateValueChange(value, enumValue, currentValue);
		}

		public override string GetLocalizedString(long currentValue = 0L)
		{
			string text = string.Empty;
			string questTargetLocalization = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType, false);
			text = Localizer.Get(questTargetLocalization, null);
			text = text.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());
			return text;
		}

		public override string GetProgressString(long currentValue = 0L)
		{
			int pettedCount = 0;
			for (int i = 1; i <= 6;i++)
			{
				if (currentValue.GetValueAtIndex(i,1)>0)
				{
					pettedCount++;
				}
			}
			// Caps the count at the goal. For example, slots 1, 3 and 4 are set with two cats in
			// the scene: the count 3 is cut to 2 and the text reads "2 / 2".
			pettedCount = ((pettedCount > this.TargetAmount) ? this.TargetAmount : pettedCount);
			return string.Format("{0} / {1}", pettedCount.IntToStringCulture(), this.TargetAmount.IntToStringCulture());
		}
	}
}
