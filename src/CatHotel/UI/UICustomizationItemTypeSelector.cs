/*
 * Shows the icon for one item category on a selector tab and records that category; catbox picks
 * the cat-box icon set in UIResourceManager's lookup.
 */
using UnityEngine;

namespace CatHotel.UI
{
    public class UICustomizationItemTypeSelector : CachedMonoBehaviour
    {
        public ItemCategory CurrentItemCategory { get; private set; }

        [SerializeField]
        [Header("Dynamic Data")]
        private UISprite image;

        public void UpdateData(ItemCategory itemCategory, bool catbox = false)
        {
            CurrentItemCategory = itemCategory;

            SerializedSprite icon = MonoBehaviourSingleton<UIResourceManager>.Instance.GetItemCategoryIcon(itemCategory, catbox);

            image.ApplySerializedSprite(icon, true, false);
        }
    }
}
