using System;
using UnityEngine;

namespace elbeRo.Localization
{
	/// <summary>
	/// A localization key chosen in the inspector; the category limits the keys offered there.
	/// </summary>
	[Serializable]
	public class LocalizationSelector
	{
		[SerializeField]
		private string category = string.Empty;

		[SerializeField]
		private string locaID = string.Empty;

		public LocalizationSelector(string category)
		{
			this.category = category;
		}

		/// <summary>
		/// The chosen key, empty when none is chosen.
		/// </summary>
		public string LocaID
		{
			get { return locaID; }
		}
	}
}
