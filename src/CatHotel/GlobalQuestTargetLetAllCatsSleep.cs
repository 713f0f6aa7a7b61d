using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetLetAllCatsSleep : GlobalQuestTarget
	{
		[SerializeField, HideInInspector, Range(1, 1)]
		private int amount = 1;

		public override int TargetAmount
		{
			get
			{
				// The target is the number of CatAgent objects in the scene at the moment it is
				// read.
				return UnityEngine.Object.FindObjectsOfType<CatAgent>().Length;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.AllCatsAsleep;
			}
		}

		public override int Timelimit
		{
			get
			{
				// one day
				return 1;
			}
		}

		public override bool IsFinished(long currentSave)
		{
			int catsSleep = 0;

			// The save packs one slot per cat. Each slot above zero counts as a sleeping cat.
			for (int i = 1; i <= 6; i++)
			{
				if (currentSave.GetValueAtIndex(i) > 0)
				{
					catsSleep++;
				}
			}

			var currentCatCount = LocalPlayer.Instance.Record.ActiveCats.Count;

			// Needs at least one active cat. With no cats the goal never finishes; a cat that slept
			// and has left still counts.
			return currentCatCount > 0 && currentCatCount <= catsSleep;
		}

		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			// enumValue is the index where we should place the value
			if (enumValue > 6 || enumValue < 1)
			{
				return 0;
			}

			var alreadySleep = currentValue.GetValueAtIndex(enumValue);
			// the cat was awake
			if (alreadySleep < 9)
			{
				//using the value as indexed value allows efficient storing of the current global quest target state
				return 1L.ToIndexedValue(enumValue);
			}

			// Otherwise the event goes to the base handling.
			return base.ValidateValueChange(value, enumValue, currentValue);
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;
			string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType);
			localizedString = Localizer.Get(baseLocalized);

			return localizedString;
		}

		public override string GetProgressString(long currentValue = 0)
		{
			// not displaying any progress here
			return string.Empty;
		}
	}
}
