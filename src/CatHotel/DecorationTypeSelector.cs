using System;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Inspector filter: any decoration, or only decorations of itemType when specifyType is set.
	/// </summary>
	[Serializable]
	public class DecorationTypeSelector
	{
		[HideInInspector]
		public bool specifyType;

		[HideInInspector]
		public ItemType itemType;
	}
}
