/*
 * Describes a medical mini-game item as a ScriptableObject asset. It adds the medical item type
 * and icons for analysis, vaccination, worm attack and ear mites to the shared MiniGameItem data.
 */
using UnityEngine;

namespace CatHotel.MiniGames
{
	public class MedicalItem : MiniGameItem
	{
		[SerializeField, HideInInspector]
		private MedicalItemType itemType;

		[HideInInspector, SerializeField]
		private SerializedSprite analyzeIcon;

		[SerializeField, HideInInspector]
		private SerializedSprite vaccinationIcon;

		[SerializeField, HideInInspector]
		private SerializedSprite wormAttackIcon;

		[HideInInspector, SerializeField]
		private SerializedSprite earMitesIcon;

		public MedicalItemType ItemType
		{
			get
			{
				return this.itemType;
			}
		}

		public SerializedSprite AnalyzeIcon
		{
			get
			{
				return this.analyzeIcon;
			}
		}

		public SerializedSprite VaccinationIcon
		{
			get
			{
				return this.vaccinationIcon;
			}
		}

		public SerializedSprite WormAttackIcon
		{
			get
			{
				return this.wormAttackIcon;
			}
		}

		public SerializedSprite EarMitesIcon
		{
			get
			{
				return this.earMitesIcon;
			}
		}

		public override MiniGameItemType MiniGameType
		{
			get
			{
				// Lets code holding only a MiniGameItem tell medical items apart.
				return MiniGameItemType.MedicalItem;
			}
		}

		public override string ItemTypeName
		{
			get
			{
				// The name of the item-type enum member, through ToString.
				return this.itemType.ToString();
			}
		}
	}
}
