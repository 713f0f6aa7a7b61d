/*
 * Routes the UI camera's unhandled input to a touch manager that raycasts world colliders on
 * layerMask. Touch enter, move, exit and end are forwarded to the touched GameObject via
 * SendMessage. The one enabled instance is exposed as Current. Pause and Continue toggle this
 * object's collider and IsPaused, which gates every handler. The touch manager has its own pause
 * state: it starts paused, resumes on a drag over another object and pauses again on drag out.
 */
using UnityEngine;

namespace CatHotel
{
/// <summary>
/// Manages the touch input events for the entire game.
/// Handles enabling/disabling of input.
/// </summary>
[AddComponentMenu("CatHotel/UI/World Input Helper")]
public class UIWorldInputHelper : CachedMonoBehaviour, IPausable
{
    #region Unity Setup
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable only if it still points to this instance, so
    /// disabling an older instance leaves a newer one in place.
    /// </summary>
    public static UIWorldInputHelper Current { get; private set; } 
    CatHotelTouchManager touchManager;

    /// <summary>
    /// -1 sets every bit, so all layers register by default.
    /// </summary>
    [SerializeField, Tooltip("The layers that will recognize touches")]
    LayerMask layerMask = -1;

    #endregion
    #region MonoBehaviour
    protected override void OnEnable()
    {
        base.OnEnable();
        Current = this;
        // The manager is created once and kept across disable and enable. It starts paused with
        // collider notification off.
        if (touchManager == null)
        {
            touchManager = new CatHotelTouchManager(layerMask);
            touchManager.NotifyCollider = false;
            touchManager.Pause();
        }

        // UI events that no widget handles fall through to this GameObject, which is how the
        // callbacks below receive them.
        UICamera.fallThrough = cachedGameObject;
        touchManager.OnTouchColliderBegin += HandleTouchColliderBeginEvent;
        touchManager.OnTouchColliderExit += HandleOnTouchColliderExitEvent;
        touchManager.OnTouchColliderEnded += HandleOnTouchColliderEndedEvent;
        touchManager.OnTouchColliderMove += HandleOnTouchColliderMoveEvent;
        // Enter shares the Begin handler, so both send OnTouchEnter.
        touchManager.OnTouchColliderEnter += HandleTouchColliderBeginEvent;
    }

    void OnDisable()
    {
        if (Current == this)
            Current = null;
        // Unsubscribing here keeps a later OnEnable from attaching each handler twice.
        if (touchManager != null)
        {
            touchManager.OnTouchColliderBegin -= HandleTouchColliderBeginEvent;
            touchManager.OnTouchColliderExit -= HandleOnTouchColliderExitEvent;
            touchManager.OnTouchColliderEnded -= HandleOnTouchColliderEndedEvent;
            touchManager.OnTouchColliderMove -= HandleOnTouchColliderMoveEvent;
            touchManager.OnTouchColliderEnter -= HandleTouchColliderBeginEvent;
        }
    }
    #endregion

    #region Unity callbacks
    void OnClick()
    {
        if (!IsPaused) touchManager.UpdateTouch();
    }
    
    void OnHover(bool isOver)
    {
        if (!IsPaused) touchManager.UpdateTouch();
    }
    
    void OnPress(bool isDown)
    {
        if (!IsPaused) touchManager.UpdateTouch();
    }
    
    void OnDragStart()            
    {
        if (!IsPaused) touchManager.UpdateTouch();
    }

    void OnDrag(Vector2 delta)    
    {
        if (!IsPaused) touchManager.UpdateTouch();
    }

    void OnDragOver(object draggedObject)
    {
        // Only a drag over a different object resumes the touch manager; a drag over this object's
        // own GameObject does not.
        if (!IsPaused && (GameObject)draggedObject != cachedGameObject) touchManager.Continue();
    }
    
    void OnDragOut(object draggedObject)
    {
        if (!IsPaused) touchManager.Pause();
    }
    
    void OnDragEnd()
    {
        if (!IsPaused) touchManager.UpdateTouch();
    }
    #endregion

    #region Touch manager invoked methods
    void HandleTouchColliderBeginEvent(Touch touch, GameObject go)
    {
        // DontRequireReceiver lets the touch reach objects that have no OnTouchEnter method
        // without raising an error.
        if (!IsPaused) go.SendMessage("OnTouchEnter", touch, SendMessageOptions.DontRequireReceiver);
    }
    
    void HandleOnTouchColliderExitEvent(Touch touch, GameObject go)
    {
        if (!IsPaused) go.SendMessage("OnTouchExit", touch, SendMessageOptions.DontRequireReceiver);
    }
    
    void HandleOnTouchColliderEndedEvent(Touch touch, GameObject go)
    {
        if (!IsPaused) go.SendMessage("OnTouchEnded", touch, SendMessageOptions.DontRequireReceiver);
    }
    
    void HandleOnTouchColliderMoveEvent(Touch touch, GameObject go)
    {
        if (!IsPaused) go.SendMessage("OnTouchMove", touch, SendMessageOptions.DontRequireReceiver);
    }
    #endregion



    #region IPausable Members
    public bool IsPaused { get; private set; }

    /// <summary>
    /// Returns true only when the state actually changes. Disabling the collider stops the UI
    /// callbacks from reaching this object while paused.
    /// </summary>
    public bool Pause()
    {
        // Disable the collider to prevent rogue OnClick etc
        if (!IsPaused)
        {
            collider.enabled = false;
            IsPaused = true;
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Reverses Pause, clearing the flag before the collider can deliver events again.
    /// </summary>
    public bool Continue()
    {
        if (IsPaused)
        {
            IsPaused = false;
            collider.enabled = true;
            return true;
        }
        else
            return false;
    }
    #endregion
}
}
