/*
 * Describes a care mini-game item as a ScriptableObject asset. It adds the care item type, the
 * icons for brush, powder, comb and goodie, and a particle prefab for powder to the shared
 * MiniGameItem data.
 */
using UnityEngine;

namespace CatHotel.MiniGames
{
	public class CareItem : MiniGameItem
	{
		[SerializeField, HideInInspector]
		private CareItemType itemType;

		[HideInInspector, SerializeField]
		private SerializedSprite brushIcon;

		[SerializeField, HideInInspector]
		private SerializedSprite powderIcon;

		[SerializeField, HideInInspector]
		private SerializedSprite combIcon;

		[SerializeField, HideInInspector]
		private SerializedSprite goodieIcon;

		[SerializeField, HideInInspector]
		private GameObject powderParticleFX;

		public CareItemType ItemType
		{
			get
			{
				return this.itemType;
			}
		}

		public SerializedSprite BrushIcon
		{
			get
			{
				return this.brushIcon;
			}
		}

		public SerializedSprite PowderIcon
		{
			get
			{
				return this.powderIcon;
			}
		}

		public SerializedSprite CombIcon
		{
			get
			{
				return this.combIcon;
			}
		}

		public SerializedSprite GoodieIcon
		{
			get
			{
				return this.goodieIcon;
			}
		}

		public GameObject SpecialEffect
		{
			get
			{
				// Returns the base class's object prefab, so for care items the shared prefab
				// field serves as the special effect.
				return this.objectPrefab;
			}
		}

		public GameObject PowderParticleFX
		{
			get
			{
				return this.powderParticleFX;
			}
		}

		public override MiniGameItemType MiniGameType
		{
			get
			{
				return MiniGameItemType.CareItem;
			}
		}

		public override string ItemTypeName
		{
			get
			{
				// The type name is the enum member's name, as returned by ToString.
				return this.itemType.ToString();
			}
		}
	}
}
