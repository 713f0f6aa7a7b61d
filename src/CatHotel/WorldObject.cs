/*
 * Base component for objects placed in the hotel world. Start applies visibility through
 * UpdateData and then snapshots the object's saved state into initialUserData, which DoReset reads
 * back later. ReadUserData and WriteUserData copy every instance field marked [SerializedData] to
 * and from WorldObjectUserData under the field's name, and subclasses extend both. Bounds
 * properties come from the collider when there is one and otherwise collapse to the transform
 * position.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace CatHotel
{
	[AddComponentMenu("")]
	public abstract class WorldObject : CachedMonoBehaviour, IDayCycleReceiver, IReset
	{
        #region Fields
        [SerializeField]
        protected SerializableItem item;
        [SerializeField]
        private Transform overlayTarget;
        [SerializeField]
        private int staticID;
        [SerializeField]
        private bool shouldSave = false;
        
        /// <summary>
        /// Saved and reloaded by name through the reflection in ReadUserData and WriteUserData;
        /// Show and Hide keep it equal to the GameObject's active state.
        /// </summary>
        [SerializedData]
        [SerializeField]
        private bool isVisible = true;

        #endregion Fields

        #region Initialisation


        /// <summary>
        /// Baseline filled in Start after UpdateData, so DoReset restores the state as of Start
        /// rather than as constructed.
        /// </summary>
        private WorldObjectUserData initialUserData = new WorldObjectUserData();

        #endregion Initialisation

        /// <summary>
        /// Gets a value indicating whether this <see cref="CatHotel.WorldObject"/> is dynamic.
        /// </summary>
        /// <value><c>true</c> if is dynamic; otherwise, <c>false</c>.</value>
        public virtual bool IsDynamic
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the static ID in World.Items to link WorldObjectUserData with.
        /// </summary>
        /// <value>The static ID.</value>
        public int StaticID
        {
            get
            {
                return staticID;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance should save. Only really useful for dynamic objects though
        /// as they need to be manually saved.
        /// </summary>
        /// <value><c>true</c> if should save; otherwise, <c>false</c>.</value>
        public bool ShouldSave
        {
            get
            {
                return shouldSave;
            }
        }

        /// <summary>
        /// With bounds centred at (0,1,0) and extents (1,1,1) this is (-1,0,-1) and WorldMax is
        /// (1,2,1); without a collider, WorldMin, WorldMax and Center all return the transform
        /// position.
        /// </summary>
        public Vector3 WorldMin
        {
            get
            {
                if (collider)
                {
                    return collider.bounds.center - collider.bounds.extents;
                }
                else
                {
                    return cachedTransform.position;
                }
            }
        }

        public Vector3 WorldMax
        {
            get
            {
                if (collider)
                {
                    return collider.bounds.center + collider.bounds.extents;
                }
                else
                {
                    return cachedTransform.position;
                }
            }
        }

        public Vector3 Center
        {
            get
            {
                if (collider)
                {
                    return collider.bounds.center;
                }
                else
                {
                    return cachedTransform.position;
                }
            }
        }

        public SerializableItem Item
        {
            get
            {
                return item;
            }
        }

        /// <summary>
        /// Falls back to this object's own transform when no overlay target is assigned.
        /// </summary>
        public Transform OverlayTarget
        {
            get
            {
                return overlayTarget ? overlayTarget : cachedTransform;
            }
        }

        public World World { get; set; }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
        }

        #region Monobehaviour Functions
        /// <summary>
        /// UpdateData runs before the snapshot so the captured baseline includes the visibility
        /// applied at start.
        /// </summary>
        protected virtual void Start()
        {
            // set the correct mesh variation for this object
            UpdateData();

            // Query object for writing initialUserData
            WriteUserData(ref initialUserData);
        }

		#endregion

        #region Public Methods       

        public virtual void OnAddedToWorld(World world)
        {
            this.World = world;
        }

        public virtual void OnRemovedFromWorld(World world)
        {
            this.World = null;
        }

        /// <summary>
        /// Each marked field is set from the value stored under its name, with its current value
        /// passed as the fallback, so a missing entry leaves the field unchanged.
        /// </summary>
        public virtual bool ReadUserData(WorldObjectUserData data)
        {
            Type type = GetType();
            // Any field type, base types included, so private base fields such as isVisible count.
            FieldInfo[] fields = type.GetFields(typeof(object), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (FieldInfo field in fields)
            {
                SerializedDataAttribute serializedAttribute = field.GetCustomAttribute<SerializedDataAttribute>(true);
                if (serializedAttribute != null)
                {
                    field.SetValue(this, data.GetData(field.Name, field.GetValue(this)));
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the field name as key, the same key ReadUserData reads, so renaming a marked field
        /// loses its saved value.
        /// </summary>
        public virtual bool WriteUserData(ref WorldObjectUserData data)
        {
            Type type = GetType();
            // Any field type, base types included, so private base fields such as isVisible count.
            FieldInfo[] fields = type.GetFields(typeof(object), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (FieldInfo field in fields)
            {
                SerializedDataAttribute serializedAttribute = field.GetCustomAttribute<SerializedDataAttribute>(true);
                if (serializedAttribute != null)
                {
                    data.SetData(field.Name, field.GetValue(this));
                }
            }

            return true;
        }

        /// <summary>
        /// Show and Hide also rewrite isVisible, so the flag and the GameObject's active state stay
        /// equal.
        /// </summary>
        public virtual void UpdateData()
        {
            if (isVisible)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Deactivating the whole GameObject also hides its children and stops its Update calls.
        /// </summary>
        public virtual void Hide()
        {
            cachedGameObject.SetActive(false);
            this.isVisible = false;
        }

        public virtual void Show()
        {
            cachedGameObject.SetActive(true);
            this.isVisible = true;
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Spawns the prefab from GameObjectPool under the world's UI root at the given position.
        /// It then restores the prefab's scale, moves the object to the layer of the NGUI3D UI
        /// camera so that camera renders it, and clears the local rotation.
        /// </summary>
        protected GameObject CreateOverlay(GameObject prefab, Vector3 position)
        {
            UICamera camera = ELBEROTools.GetUICamera("NGUI3D");
            GameObject overlayObject = GameObjectPool.Instantiate(prefab, MonoBehaviourSingleton<World>.Instance.UIRoot, position, null, prefab.transform.localScale);

            overlayObject.transform.localScale = prefab.transform.localScale;

            overlayObject.SetLayer(camera.gameObject.layer);

            overlayObject.transform.localRotation = Quaternion.identity;

            return overlayObject;
        }

        #endregion

        
        #region IDayCycleReceiver Members
        public virtual void OnDayEnded()
        {
        }

        public virtual void OnDayStarted()
        {
        }
        #endregion
        
        #region IReset Members

        /// <summary>
        /// ReadUserData is virtual, so subclass overrides also restore their own data from the
        /// Start snapshot.
        /// </summary>
        public virtual void DoReset()
        {
            ReadUserData(initialUserData);
        }

        #endregion IReset Members
    }
}
