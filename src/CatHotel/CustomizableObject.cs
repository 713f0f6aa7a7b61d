/*
 * Base for hotel objects whose look is built from Decoration fields declared on subclasses; these
 * fields are found by reflection, and each holds a current variation id. Awake puts each
 * decoration on its default variation. ReadUserData and WriteUserData move those ids to and from
 * WorldObjectUserData, keyed by field name. UpdateData shows and re-dresses the object, or hides
 * it when locked. Decorate checks ownership and hotel stars, swaps the matching decoration and
 * reports quest progress. Entering decoration mode turns interaction off on every active
 * CustomizableObject, and finishing, or leaving with no mini-game running, turns it back on.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

namespace CatHotel
{
	[AddComponentMenu("")]
    public abstract class CustomizableObject : InteractibleWorldObject
    {
        #region Constructors
        protected CustomizableObject()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        /// <summary>
        /// Optional viewpoint for decoration mode; when unassigned, GetDecorationCamera falls back
        /// to this object's transform with fixed lens values.
        /// </summary>
        [SerializeField]
        protected Camera decorationCamera;

        private int level = 1;

        /// <summary>
        /// Item types this object accepts as decorations, read as a flag union by
        /// DecorationItemTypes and as the raw list by DecorationItemTypesList; hidden in the
        /// Inspector but still serialized.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected List<ItemType> decorationTypes;

        protected CameraState lastCameraState;
        #endregion Fields

        #region Properties
        public static string Name
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Defaults to true; overriding it gates interaction, Show versus Hide in UpdateData, and
        /// whether default variations are applied when loading.
        /// </summary>
        public virtual bool IsUnlocked
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both get and set are masked by IsUnlocked, so a locked object reports false and cannot
        /// be switched on even when true is assigned.
        /// </summary>
        public override bool EnableInteraction
        {
            get
            {
                return base.EnableInteraction && IsUnlocked;
            }
            set
            {
                base.EnableInteraction = value && IsUnlocked;
            }
        }

        /// <summary>
        /// Types are combined as bit flags: a list holding A and B yields A | B, and an empty list
        /// yields ItemType.None.
        /// </summary>
        public ItemType DecorationItemTypes
        {
            get
            {
                ItemType itemType = ItemType.None;

                for (int i = 0; i < decorationTypes.Count; i++)
                {
                    itemType |= decorationTypes[i];
                }

                return itemType;
            }
        }

        /// <summary>
        /// Returns the serialized list itself, so a caller that modifies it changes this object's
        /// accepted types.
        /// </summary>
        public List<ItemType> DecorationItemTypesList
        {
            get
            {
                return decorationTypes;
            }
        }

        public virtual RoomType RoomType
        {
            get
            {
                return RoomType.None;
            }
        }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// FindObjectsOfType returns only active objects; each assignment goes through
        /// EnableInteraction, so locked objects stay disabled even when state is true.
        /// </summary>
        public static void ToggleAllCustomizableObjects(bool state)
        {
            CustomizableObject[] objects = FindObjectsOfType<CustomizableObject>();

            for (int i = 0, count = objects.Length; i < count; i++)
            {
                objects[i].EnableInteraction = state;
            }
        }

        /// <summary>
        /// Each object's UpdateData picks Show or Hide from IsUnlocked, so this call also applies
        /// unlock changes across the scene.
        /// </summary>
        public static void UpdateAllCustomizableObjects()
        {
            CustomizableObject[] objects = FindObjectsOfType<CustomizableObject>();

            for (int i = 0, count = objects.Length; i < count; i++)
            {
                objects[i].UpdateData();
            }
        }

        /// <summary>
        /// Disables interaction on all customizable objects, this one included, while one object is
        /// being decorated.
        /// </summary>
        protected virtual void EnterObject()
        {
            ToggleAllCustomizableObjects(false);
        }

        protected virtual void ExitObject()
        {
            ToggleAllCustomizableObjects(true);
        }
		#endregion Public Methods

        #region Protected/Internal/Private Methods
        /// <summary>
        /// Runs before saved data is read: interaction is set from IsUnlocked, then every
        /// Decoration field is put on its default variation, or on InvalidItemId when it has none.
        /// The false passed here matches the load and refresh paths, unlike the true used by
        /// Decorate.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            EnableInteraction = IsUnlocked;

            FieldInfo[] fields = GetType().GetFields(typeof(Decoration), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0, count = fields.Length; i < count; i++)
            {
                FieldInfo field = fields[i];
                Decoration decoration = (Decoration)field.GetValue(this);
                int id = SerializableItem.InvalidItemId;

                if (decoration.DefaultVariation != null)
                {
                    id = decoration.DefaultVariation.Id;
                }

                decoration.SetCurrentVariation(id, this, false);
            }
        }

        /// <summary>
        /// Base fields are read first, then each Decoration is set from the id saved under its
        /// field name. With no saved entry the fallback is the default variation for unlocked
        /// objects and InvalidItemId for locked ones, so a locked object without a save entry loads
        /// with no variation.
        /// </summary>
        public override bool ReadUserData(WorldObjectUserData data)
        {
            bool readResult = base.ReadUserData(data);

            FieldInfo[] fields = GetType().GetFields(typeof(Decoration), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0, count = fields.Length; i < count; i++)
            {
                FieldInfo field = fields[i];
                Decoration decoration = (Decoration)field.GetValue(this);
                int id = SerializableItem.InvalidItemId;

                if (IsUnlocked && decoration.DefaultVariation != null)
                {
                    id = decoration.DefaultVariation.Id;
                }

                int decorationId = data.GetData<int>(field.Name, id);
                decoration.SetCurrentVariation(decorationId, this, false);
            }

            return readResult;
        }

        /// <summary>
        /// Stores each Decoration's current variation id under its field name, the key ReadUserData
        /// looks up, before writing the base [SerializedData] fields; renaming a Decoration field
        /// therefore orphans its saved value.
        /// </summary>
        public override bool WriteUserData(ref WorldObjectUserData data)
        {
            FieldInfo[] fields = GetType().GetFields(typeof(Decoration), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0, count = fields.Length; i < count; i++)
            {
                FieldInfo field = fields[i];
                Decoration decoration = (Decoration)field.GetValue(this);
                data.SetData(field.Name, decoration.CurrentVariation);
            }

            return base.WriteUserData(ref data);
        }

        /// <summary>
        /// Replaces the base visibility logic: unlocked objects are shown and re-dressed and locked
        /// ones hidden, whatever the saved isVisible flag holds.
        /// </summary>
        public override void UpdateData()
        {
            if (IsUnlocked)
            {
                Show();
                UpdateDecorations();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Reapplies each current variation. An id that is InvalidItemId or equal to the default id
        /// is set to the default id when the object is unlocked and a default exists; otherwise it
        /// is kept. Example: an unset decoration with default id 7 on an unlocked object becomes 7,
        /// while a chosen id 12 is reapplied unchanged. The final EnableInteraction = true is still
        /// masked by IsUnlocked.
        /// </summary>
        protected void UpdateDecorations()
        {
            FieldInfo[] fields = GetType().GetFields(typeof(Decoration), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0, count = fields.Length; i < count; i++)
            {
                FieldInfo field = fields[i];
                Decoration decoration = (Decoration)field.GetValue(this);
                int id = decoration.CurrentVariation;
                
				if (id == SerializableItem.InvalidItemId || (decoration.DefaultVariation && decoration.DefaultVariation.Id == id))
				{
					if (IsUnlocked && decoration.DefaultVariation != null)
					{
						id = decoration.DefaultVariation.Id;
					}
				}

                decoration.SetCurrentVariation(id, this, false);
            }

            EnableInteraction = true;
        }

        /// <summary>
        /// Interaction is disabled everywhere first, then OnStartDecorating moves the camera and
        /// opens the customization menu.
        /// </summary>
        public void DecorateObject()
        {
            EnterObject();
            StartDecorating();
        }

        /// <summary>
        /// True only if some Decoration currently uses this item's id and that variation's instance
        /// exists and is active in the hierarchy, so a selected but inactive variation counts as
        /// not decorated.
        /// </summary>
        public bool IsDecorated(SerializableItem item)
        {
            FieldInfo[] fields = GetType().GetFields(typeof(Decoration), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0, count = fields.Length; i < count; i++)
            {
                FieldInfo field = fields[i];
                Decoration decoration = (Decoration)field.GetValue(this);
                GameObject variationInstance = decoration.GetVariationInstance(decoration.CurrentVariation);

                if (decoration.CurrentVariation == item.Id && variationInstance != null && variationInstance.activeInHierarchy)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches by item type, checking the default variation's ItemType and then the
        /// decoration's own ItemType. The first field that matches wins, in the order reflection
        /// returns them, or null when none match.
        /// </summary>
        public Decoration GetDecoration(SerializableItem item)
        {
            FieldInfo[] fields = GetType().GetFields(typeof(Decoration), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0, count = fields.Length; i < count; i++)
            {
                FieldInfo field = fields[i];
                Decoration decoration = (Decoration)field.GetValue(this);

                if ((decoration.DefaultVariation && decoration.DefaultVariation.ItemType == item.ItemType) ||
                    decoration.ItemType == item.ItemType)
                {
                    return decoration;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up the ItemSystem item for each current variation id and leaves out ids that
        /// resolve to no item, so the array can be shorter than the number of decorations.
        /// </summary>
        public SerializableItem[] GetDecorationItems()
        {
            List<SerializableItem> items = new List<SerializableItem>();
            FieldInfo[] fields = GetType().GetFields(typeof(Decoration), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0, count = fields.Length; i < count; i++)
            {
                FieldInfo field = fields[i];
                Decoration decoration = (Decoration)field.GetValue(this);
                SerializableItem item = MonoBehaviourSingleton<ItemSystem>.Instance.GetItem(decoration.CurrentVariation);

                if (item)
                {
                    items.Add(item);
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Errors are OR-ed flags, so an unowned item above the player's star count returns
        /// PlayerDoesNotOwnItem | LevelToLow. The change applies only with no error and when the
        /// item differs from the current variation; choosing the already applied item returns None
        /// with no quest update.
        /// </summary>
        public DecorationError Decorate(Player player, SerializableItem item)
        {
            DecorationError error = DecorationError.None;
            if (!player.OwnsItem(item))
            {
                error |= DecorationError.PlayerDoesNotOwnItem;
            }

            if (item.StarsToUnlock > player.Record.HotelStars)
            {
                error |= DecorationError.LevelToLow;
            }

            Decoration decoration = GetDecoration(item);
            if (decoration != null)
            {
                if (error == DecorationError.None && decoration.CurrentVariation != item.Id)
                {
                    decoration.SetCurrentVariation(item.Id, this, true);

                    // Quest updates fire only for an actual change: a use count of 1 keyed by item
                    // type, and a room decoration event whose value is the item type cast to int
                    // and whose key is RoomType.
                    MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.UseDecoration, 1, (int)item.ItemType, item.ItemType.ToString());
                    MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.DecorateRoom, (int)item.ItemType, (int)RoomType, item.ItemType.ToString() + " in " + RoomType.ToString());
                
                    int room = (int)RoomType;
                    // Bowls report to DecorateBowls with value 1 for feeding and 2 for drinking,
                    // keyed by the room number.
                    if (item.ItemType == ItemType.FeedingBowl)
					{
						MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.DecorateBowls, 1, room, "Feeding Bowl Box: " + room);
					}

					if (item.ItemType == ItemType.DrinkingBowl)
					{
						MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.DecorateBowls, 2, room, "Drinking Bowl Box: " + room);
					}

                    // Subclass hook, called after the variation and quest updates.
                    OnDecorated(player, decoration, item);
                }
            }
            else
            {
                error |= DecorationError.TargetDecorationNotFound;
            }

            return error;
        }

        protected virtual void OnDecorated(Player player, Decoration decoration, SerializableItem item)
        {
        }

		public void StartDecorating()
        {
            OnStartDecorating();
        }

        public void FinishDecorating()
        {
            OnFinishDecorating();
        }

        /// <summary>
        /// With no mini-game running, the camera returns to the default view and ExitObject
        /// restores interaction in its callback. During a mini-game, the camera instead goes to the
        /// view matching the mini-game type, and ExitObject is not called on that path.
        /// </summary>
        public void LeaveForShop()
        {
            CatHotel.MiniGames.IMiniGame miniGame = MonoBehaviourSingleton<CatHotel.MiniGames.MiniGameManager>.Instance.CurrentMiniGame;

            if (miniGame == null)
            {
                MonoBehaviourSingleton<IsometricCamera>.Instance.ShowDefaultView(() =>
                {
                    ExitObject();
                }, false, true);
            }
            else
            {
                if (miniGame is CatHotel.MiniGames.MiniGamePlay)
                {
                    MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera((this as Playroom).RoomCamera, true);
                }
                else if (miniGame is CatHotel.MiniGames.MiniGameMedical)
                {
                    MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera((this as Medicalroom).Camera, true);
                }
                else if (miniGame is CatHotel.MiniGames.MiniGameCare)
                {
                    MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera((this as Careroom).Camera, true);
                }
                else if (miniGame is CatHotel.MiniGames.MiniGameCatBox)
                {
                    MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera((this as CatBox).CatBoxCamera, true);
                }
                else if (miniGame is CatHotel.MiniGames.MiniGameOutside)
                {
                    MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(miniGame, miniGame.Target, true, null);
                }
            }
        }
        #endregion Protected/Internal/Private Methods

        #region Virtual Methods
        /// <summary>
        /// The camera moves to this object's decoration view, the customization menu takes this
        /// object as target, then that menu is activated.
        /// </summary>
        protected virtual void OnStartDecorating()
        {
            MonoBehaviourSingleton<IsometricCamera>.Instance.ShowDecorationCamera(this, true);
            UIMenuSingleton<CatHotel.UI.UICustomizationMenu>.Instance.SetTarget(this);
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("CustomizationMenu", null, MenuDeactivationType.Deactivate);
        }

        /// <summary>
        /// ExitObject is handed to ShowDefaultView as its callback rather than called directly.
        /// </summary>
        protected virtual void OnFinishDecorating()
        {
            MonoBehaviourSingleton<IsometricCamera>.Instance.ShowDefaultView(() =>
            {
                ExitObject();
            }, true, true);
        }
        #endregion Virtual Methods

        #region IReset Members
        /// <summary>
        /// Without a decorationCamera, uses this object's own transform with a 60 degree field of
        /// view and a far plane of 1000.
        /// </summary>
        public virtual void GetDecorationCamera(out Vector3 position, out Quaternion rotation, out float fov, out float farPlane)
        {
            if (decorationCamera)
            {
                position = decorationCamera.transform.position;
                rotation = decorationCamera.transform.rotation;

                fov = decorationCamera.fieldOfView;
                farPlane = decorationCamera.farClipPlane;
            }
            else
            {
                position = cachedTransform.position;
                rotation = cachedTransform.rotation;
                fov = 60f;
                farPlane = 1000f;
            }
        }

        /// <summary>
        /// The base reads back the Start snapshot through the overridden ReadUserData, so
        /// decorations are reset as well.
        /// </summary>
        public override void DoReset()
        {
            base.DoReset();
        }
        #endregion IReset Members
    }
}
