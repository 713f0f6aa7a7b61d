/*
 * Handles touches on world objects the player can interact with. Each touch callback raises a C#
 * event and also uses SendMessage to call OnPress, OnClick or OnMove on the components of this
 * GameObject, so subclasses can override the matching protected hooks. A touch that enters marks
 * the object as touched and reports a press. Leaving or ending reports the release only if the
 * object was touched, and ending also reports a click. Interaction is switched on and off through
 * the collider, and SetState maps the object's state onto that switch.
 */
using UnityEngine;
using System;

namespace CatHotel
{
    [AddComponentMenu ("")]
    public abstract class InteractibleWorldObject : WorldObject
    {
        #region Events

        /// <summary>
        /// The field-targeted NonSerialized keeps the generated delegate fields out of
        /// serialization. Press carries true when a touch enters and false when it is released.
        /// </summary>
        [field: NonSerialized]
        public event Action<GameObject, bool> Press;

        /// <summary>
        /// Raised only when a touch ends while isTouched is set.
        /// </summary>
        [field: NonSerialized]
        public event Action<GameObject> Click;
        [field: NonSerialized]
        public event Action<GameObject> Hold;
        [field: NonSerialized]
        public event Action<GameObject> HoldReleased;

        [field: NonSerialized]
        public event Action<GameObject, Touch> TouchMove;

        [field: NonSerialized]
        public event Action<GameObject, Touch> TouchEnter;
        [field: NonSerialized]
        public event Action<GameObject, Touch> TouchExit;

        #endregion

        #region Variables

        /// <summary>
        /// Set by OnTouchEnter and cleared on exit or end. It gates the release press and the
        /// click, so a touch that never entered produces neither.
        /// </summary>
        protected bool isTouched;
        private bool isPressed;

        #endregion

        #region Properties

        /// <summary>
        /// Backed by collider.enabled. With no collider the getter returns false and the setter
        /// does nothing.
        /// </summary>
        public virtual bool EnableInteraction
        {
            get
            {
                if (collider)
                {
                    return collider.enabled;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                if (collider)
                {
                    collider.enabled = value;
                }
            }
        }

        /// <summary>
        /// Changed only through SetState.
        /// </summary>
        public InteractibleObjectState CurrentState { get; private set; }

        #endregion

        #region Methods

        protected virtual void OnDisable() { }

        /// <summary>
        /// TouchEnter fires before isTouched is set and before the press is reported.
        /// </summary>
        protected void OnTouchEnter(Touch touch)
        {
            if (TouchEnter != null)
            {
                TouchEnter (cachedGameObject, touch);
            }

            isTouched = true;

            SendMessage ("OnPress", true, SendMessageOptions.DontRequireReceiver);
            if (Press != null)
            {
                Press (cachedGameObject, true);
            }
        }

        /// <summary>
        /// TouchExit always fires. Clearing isTouched here means a later OnTouchEnded for the same
        /// touch reports no click.
        /// </summary>
        private void OnTouchExit(Touch touch)
        {
            if (TouchExit != null)
            {
                TouchExit (cachedGameObject, touch);
            }

            if (isTouched)
            {
                SendMessage ("OnPress", false, SendMessageOptions.DontRequireReceiver);
                if (Press != null)
                {
                    Press (cachedGameObject, false);
                }
            }

            isTouched = false;
        }

        /// <summary>
        /// This path raises the TouchExit event as well. Trace: enter then end gives Press(true),
        /// TouchExit, Press(false), Click; enter, exit, end gives no click at all.
        /// </summary>
        private void OnTouchEnded(Touch touch)
        {
            if (TouchExit != null)
            {
                TouchExit (cachedGameObject, touch);
            }

            if (isTouched)
            {
                SendMessage ("OnPress", false, SendMessageOptions.DontRequireReceiver);
                if (Press != null)
                {
                    Press (cachedGameObject, false);
                }

                SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
                if (Click != null)
                {
                    Click (cachedGameObject);
                }
            }

            isTouched = false;
        }

        /// <summary>
        /// Every move is forwarded, whether or not isTouched is set.
        /// </summary>
        public void OnTouchMove(Touch touch)
        {
            SendMessage ("OnMove", touch, SendMessageOptions.DontRequireReceiver);
            if (TouchMove != null)
            {
                TouchMove (cachedGameObject, touch);
            }
        }

        protected virtual void OnClick() {}

        protected virtual void OnDoubleClick() { }

        protected virtual void OnHover(bool isOver) { }

        protected virtual void OnPress(bool isPressed) {}

        protected virtual void OnDrop(GameObject go) { }

        protected virtual void OnMove(Touch touch) {}
        
        protected virtual void OnDragDropRelease(GameObject go) {}

        /// <summary>
        /// None turns interaction on and Detail turns it off. Any other value is stored but leaves
        /// the collider unchanged.
        /// </summary>
        public void SetState(InteractibleObjectState state)
        {
            CurrentState = state;

            switch (CurrentState)
            {
                case InteractibleObjectState.None:
                    EnableInteraction = true;
                    break;
                case InteractibleObjectState.Detail:
                    EnableInteraction = false;
                    break;
            }
        }
        #endregion
    }
}
