// Stand-in for the UI widget library: UIDragDropItem, picked up by a drag, follows the touch and is dropped on release.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans;
	protected Collider mCollider;
	protected bool mDragging = false;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
	}

	protected virtual void OnDisable()
	{
		if (mDragging)
			StopDragging(null);
	}

	// Messages from the UI camera, sent to the object the touch went down on.
	protected void OnDragStart()
	{
		if (!enabled || mDragging)
			return;
		if (mTrans == null)
			Start();
		OnDragDropStart();
	}

	protected void OnDrag(Vector2 delta)
	{
		if (!mDragging)
			return;

		// The screen movement at the item's depth in front of its camera, in world units.
		UICamera uiCam = UICamera.FindCameraForLayer(gameObject.layer);
		Camera cam = uiCam != null ? uiCam.cachedCamera : null;
		Vector3 worldDelta;
		if (cam != null)
		{
			Vector3 screen = cam.WorldToScreenPoint(mTrans.position);
			Vector3 moved = cam.ScreenToWorldPoint(new Vector3(screen.x + delta.x, screen.y + delta.y, screen.z));
			worldDelta = moved - mTrans.position;
		}
		else
		{
			worldDelta = new Vector3(delta.x, delta.y, 0f);
		}
		OnDragDropMove(worldDelta);
	}

	protected void OnDragEnd()
	{
		if (mDragging)
			StopDragging(UICamera.hoveredObject);
	}

	/// <summary>
	/// The item is picked up: a running spring-back stops and its collider is switched off so the
	/// touch sees what lies under the item.
	/// </summary>
	protected virtual void OnDragDropStart()
	{
		mDragging = true;
		SpringPosition sp = GetComponent<SpringPosition>();
		if (sp != null)
			sp.enabled = false;
		if (mCollider != null)
			mCollider.enabled = false;
	}

	protected virtual void OnDragDropMove(Vector3 delta)
	{
		mTrans.position = mTrans.position + delta;
	}

	/// <summary>
	/// The item is let go over surface (null when the drag was stopped).
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		if (mCollider != null)
			mCollider.enabled = true;
	}

	public void StopDragging(GameObject go)
	{
		if (mDragging)
			OnDragDropRelease(go);
	}
}
