namespace CatHotel
{
	/// <summary>
	/// Several small counters packed into one long, a group of decimal digits per slot: with one
	/// digit per slot, 3 in slot 2 is 300.
	/// </summary>
	public static class IndexedValueExtension
	{
		/// <summary>
		/// The value as it is stored in the slot at index.
		/// </summary>
		public static long ToIndexedValue(this long value, int index, int digits = 1)
		{
			return value * SlotFactor(index, digits);
		}

		/// <summary>
		/// The value held in the slot at index.
		/// </summary>
		public static long GetValueAtIndex(this long packed, int index, int digits = 1)
		{
			return packed / SlotFactor(index, digits) % SlotFactor(1, digits);
		}

		private static long SlotFactor(int index, int digits)
		{
			long factor = 1;
			for (int i = 0; i < index * digits; ++i)
			{
				factor *= 10;
			}
			return factor;
		}
	}
}
