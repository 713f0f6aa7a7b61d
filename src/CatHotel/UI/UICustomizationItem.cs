/*
 * Drives one shop card for a decoration item shown against a customizable target. UpdateData works
 * out whether the item is already on the target and whether the player can still use it, then
 * tints the icon, frames and banner and switches the feature badges (stack count, automatic,
 * visual, boost) on or off. Update keeps the attached effect shown only while the icon is visible
 * and the item is decorated. OnClick clears the item's new flag and raises OnDecorateButtenClick
 * only for owned, available items. OnLocalize rebuilds the card from the stored item and target,
 * so UpdateData must have run at least once before it.
 */
using System;
using elbeRo.Localization;
using UnityEngine;

namespace CatHotel.UI
{
    public class UICustomizationItem : CachedMonoBehaviour
    {
        public delegate void ItemEvent(UICustomizationItem item);

        public SerializableItem CurrentItem { get; private set; }
        public CustomizableObject CurrentTarget { get; private set; }

        /// <summary>
        /// Raised from OnClick with this card as the argument; when no listener is set the click
        /// changes only the new flag.
        /// </summary>
        public ItemEvent OnDecorateButtenClick;

        [SerializeField]
        [Header("Dynamic Data")]
        private UISprite image;

        [SerializeField]
        private UISprite background;

        [SerializeField]
        private GameObject inactiveFrame;

        [SerializeField]
        private GameObject activeFrame;

        [SerializeField]
        private GameObject banner;

        [SerializeField]
        private UILabel bannerLabel;

        [SerializeField]
        private UICountModule countModule;

        [SerializeField]
        private GameObject automaticModule;

        [SerializeField]
        private GameObject boostModule;

        [SerializeField]
        private GameObject doubleBoostModule;

        [SerializeField]
        private GameObject visualModule;

        [SerializeField]
        private GameObject moduleTape;

        /// <summary>
        /// Tint for icon, background, inactive frame and banner, used only when the item is neither
        /// decorated nor available.
        /// </summary>
        [SerializeField]
        private Color unavailableColor;

        [SerializeField]
        [Header("Effects")]
        private GameObject attachedEffect;

        [Header("Localization")]
        [SerializeField]
        LocalizationSelector bannerNewText = new LocalizationSelector("ShopCard.Banner");

        /// <summary>
        /// Set in UpdateData from target.IsDecorated; it selects the active or inactive frame and
        /// gates the attached effect in Update.
        /// </summary>
        private bool isDecorated = false;
        /// <summary>
        /// Starts as plain ownership; for cat-box items UpdateData narrows it to "has unplaced
        /// copies left".
        /// </summary>
        private bool isAvailable = true;

        /// <summary>
        /// Nullable so the first Awake records localScale and a later Awake does not overwrite it.
        /// </summary>
        private Vector3? initialScale = null;
                
        protected override void Awake()
        {
            base.Awake();

            if(!this.initialScale.HasValue)
            {
                this.initialScale = cachedTransform.localScale;
            }
        }

        void Update()
        {
            // Checked every frame because the icon's visibility can change between UpdateData
            // calls.
            if(attachedEffect)
            {
                NGUITools.SetActive(attachedEffect.gameObject, (image.isVisible && this.isDecorated) );
            }
        }

        void OnClick()
        {
            // The item reference uses Unity's object truthiness, so an unset or destroyed item
            // blocks the click as well.
            if (this.CurrentItem && LocalPlayer.Instance.OwnsItem(this.CurrentItem) && this.isAvailable)
            {
                // The banner reads this flag only in UpdateData, so it stays visible until the
                // card is rebuilt.
                this.CurrentItem.IsNewlyUnlockedItem = false;

                if (this.OnDecorateButtenClick != null)
                {
                    this.OnDecorateButtenClick(this);
                }
            }
        }

        /// <summary>
        /// Binds the card to an item and a target and refreshes every visual; target must be
        /// non-null because IsDecorated is called on it.
        /// </summary>
        public void UpdateData(SerializableItem item, CustomizableObject target)
        {
            CurrentItem = item;
            CurrentTarget = target;
            // Re-enables the collider on each bind so the card receives OnClick.
            base.collider.enabled = true;

            this.isDecorated = target.IsDecorated(this.CurrentItem);
            this.isAvailable = LocalPlayer.Instance.OwnsItem(this.CurrentItem);

            int count = 0;

            // Cat-box decorations come from one shared stock, so placements are counted across
            // every CatBox in the scene, not only on the target.
            if(CurrentItem.RoomType == RoomType.CatBoxes)
            {
                CatBox[] boxes = FindObjectsOfType<CatBox>();
                for(int i  = 0; i < boxes.Length; i++)
                {
                    if(boxes[i].IsDecorated(this.CurrentItem))
                        count++;
                }

                // E.g. 3 owned copies placed on 2 boxes gives count 2, 2 < 3, so available; placed
                // on 3 boxes gives 3 < 3 false, so unavailable.
                isAvailable = count < LocalPlayer.Instance.Record.DecorationInventory.Count(this.CurrentItem);
            }

            Color tintColor = Color.white;
            // A decorated item keeps white even with no stock left, so the currently applied item
            // never looks disabled.
            if (!this.isDecorated && !this.isAvailable)
            {
                tintColor = this.unavailableColor;
            }

            image.ApplySerializedSprite(item.DecorationIcon, false, true);

            image.color = tintColor;

            if(background)
                background.color = tintColor;

            if(this.attachedEffect)
                NGUITools.SetActive(this.attachedEffect, this.isDecorated );

            if (inactiveFrame)
            {                
                NGUITools.SetActive(inactiveFrame, !this.isDecorated);
                // GetComponent is used without a check, so the inactive frame object needs a
                // UISprite; the same holds for the banner below.
                inactiveFrame.GetComponent<UISprite>().color = tintColor;
            }

            if (activeFrame)
                NGUITools.SetActive(activeFrame, this.isDecorated);

            if (banner)
            {
                NGUITools.SetActive(banner, CurrentItem.IsNewlyUnlockedItem);
                banner.GetComponent<UISprite>().color = tintColor;

                if (bannerLabel)
                {
                    bannerLabel.text = (bannerNewText.LocaID != String.Empty) ? Localizer.Get(bannerNewText.LocaID) : "NEW!";
                }
            }

            if (countModule)
            {
                NGUITools.SetActive(countModule.gameObject, item.Stackable);
                if(item.Stackable)
                    countModule.SetCounter(LocalPlayer.Instance.Record.DecorationInventory.Count(item) - count);
            }

            if (automaticModule)
                NGUITools.SetActive(automaticModule, CurrentItem.IsAutomatic);

            if (visualModule)
                NGUITools.SetActive(visualModule, CurrentItem.HasVisualEffect && !(CurrentItem.RoomType == RoomType.CatBoxes));

            bool boost = false;
            bool doubleBoost = false;

            // Only WellBeing bonus values are summed; bonuses aimed at other properties never
            // raise a boost badge.
            if (CurrentItem.HasBonusEffect)
            {
                int length = CurrentItem.BonusValues.data.Length;
                int sum = 0;

                for (int i = 0; i < length; i++)
                {
                    if (CurrentItem.BonusValues.data[i].target == CatPropertyType.WellBeing)
                    {
                        sum += CurrentItem.BonusValues.data[i].value;
                    }
                }

                // A sum of 7 or less shows no boost, 8 to 11 a single boost, and 12 or more only
                // the double boost; e.g. 5 + 4 = 9 gives boost, 6 + 7 = 13 gives double boost.
                if (sum >= 8)
                {
                    boost = true;

                    if (sum >= 12)
                    {
                        boost = false;
                        doubleBoost = true;
                    }
                }
            }

            if (boostModule)
                NGUITools.SetActive(boostModule, CurrentItem.HasBonusEffect && boost);

            if (doubleBoostModule)
                NGUITools.SetActive(doubleBoostModule, CurrentItem.HasBonusEffect && doubleBoost);

            // The tape shows for any feature flag, including a bonus whose WellBeing sum stays
            // under 8 and so shows no boost badge.
            bool shouldShowTape = CurrentItem.HasBonusEffect || CurrentItem.IsAutomatic || CurrentItem.Stackable || CurrentItem.HasVisualEffect;
            if (moduleTape)
                NGUITools.SetActive(moduleTape, shouldShowTape);
        }

        /// <summary>
        /// Rebuilding refreshes the banner text in the new language.
        /// </summary>
        void OnLocalize(Localizer localizer)
        {            
            this.UpdateData(this.CurrentItem, this.CurrentTarget);
        }
    }
}
