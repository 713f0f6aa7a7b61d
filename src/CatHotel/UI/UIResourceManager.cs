/*
 * Scene singleton that holds icon sprites assigned in the inspector and maps cat properties,
 * genders and item categories to them. Each lookup is a switch over the enum. Property and gender
 * values without a case return null, while item categories without a case return the default
 * category icon. Item categories share five ordinal slots across two icon sets, room decorations
 * and cat-box equipment, chosen by the catbox flag.
 */
using System;
using UnityEngine;

namespace CatHotel.UI
{
    public class UIResourceManager : MonoBehaviourSingleton<UIResourceManager>
    {
        /// <summary>
        /// GetCatPropertyTypeIcon reads only the default sprite of each of these four pairs.
        /// </summary>
        [SerializeField]
        private MissionTargetIcon wellBeingIcons;

        [SerializeField]
        private MissionTargetIcon hygieneIcons;

        [SerializeField]
        private MissionTargetIcon funIcons;

        [SerializeField]
        private MissionTargetIcon healthIcons;      
      
        [Serializable]
        private struct ItemTypeIcons
        {
            public SerializedSprite @default;
            public SerializedSprite Special;
            public SerializedSprite Patterns;
            public SerializedSprite Deco;
            public SerializedSprite Furniture;
            public SerializedSprite Plants;
            public SerializedSprite FeedingBowls;
            public SerializedSprite DrinkingBowls;
            public SerializedSprite LitterBoxes;
            public SerializedSprite Blackboards;
            public SerializedSprite Basket;
        }   

        [SerializeField]
        private ItemTypeIcons categoryIcons;

        /// <summary>
        /// Energy has one sprite rather than a default and special pair.
        /// </summary>
        [SerializeField]
        private SerializedSprite energyIcon;

        [Serializable]
        private struct GenderTypeIcons
        {
            public SerializedSprite male;

            public SerializedSprite female;
        }

        [SerializeField]
        private GenderTypeIcons genderIcons;

        /// <summary>
        /// Any property without a case returns null, so callers must allow for a missing icon.
        /// </summary>
        public SerializedSprite GetCatPropertyTypeIcon(CatPropertyType catPropertyType)
        {
            switch (catPropertyType)
            {
                case CatPropertyType.WellBeing:
                    return wellBeingIcons.@default;
                case CatPropertyType.Hygiene:
                    return hygieneIcons.@default;
                case CatPropertyType.Fun:
                    return funIcons.@default;
                case CatPropertyType.Health:
                    return healthIcons.@default;
                case CatPropertyType.Energy:
                    return energyIcon;
            }

            return null;
        }

        /// <summary>
        /// Any gender other than Female or Male returns null.
        /// </summary>
        public SerializedSprite GetGenderIcon(Gender gender)
        {
            switch (gender)
            {
                case Gender.Female:
                    return genderIcons.female;
                case Gender.Male:
                    return genderIcons.male;
            }

            return null;
        }

        [Serializable]
        private struct MissionTargetIcon
        {
            public SerializedSprite @default;

            public SerializedSprite special;
        }
      
        /// <summary>
        /// First to Fifth pick the same position in either set, e.g. Third gives Deco for rooms and
        /// LitterBoxes when catbox is true; any other category returns the default sprite whatever
        /// catbox is.
        /// </summary>
        public SerializedSprite GetItemCategoryIcon(ItemCategory itemCategory, bool catbox = false)
        {
            switch (itemCategory)
            {
                case ItemCategory.First:
                    return catbox ? this.categoryIcons.FeedingBowls : this.categoryIcons.Special;
                case ItemCategory.Second:
                    return catbox ? this.categoryIcons.DrinkingBowls : this.categoryIcons.Patterns;
                case ItemCategory.Third:
                    return catbox ? this.categoryIcons.LitterBoxes : this.categoryIcons.Deco;
                case ItemCategory.Fourth:
                    return catbox ? this.categoryIcons.Blackboards : this.categoryIcons.Furniture;
                case ItemCategory.Fifth:
                    return catbox ? this.categoryIcons.Basket : this.categoryIcons.Plants;
                default:
                    return this.categoryIcons.@default;
            }
        }
    }
}
