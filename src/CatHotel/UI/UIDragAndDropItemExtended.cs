/*
 * Extends an NGUI drag-drop item so that only one item drags at a time, tracked in the static
 * Current. Starting a drag cancels the previous one, removes scaling children, turns off the 3D
 * blocker and can pause TouchKit and world input; release or Cancel undo those pauses and clear
 * Current. Depending on the dragState flags, the hovered object receives the configured message at
 * drag start, drag over and release. The item springs back to its start position on release and
 * snaps back when disabled.
 */
using UnityEngine;

namespace CatHotel.UI
{
	[AddComponentMenu("CatHotel/UI/Drag and Drop Item Extended")]
	public class UIDragAndDropItemExtended : UIDragDropItem
	{
		public static UIDragAndDropItemExtended Current { get; private set; }

		[SerializeField] protected UISprite image;
		[SerializeField] [Tooltip("Message that is send to the drop target when dragdrop was released")] private string message;
		/// <summary>
		/// Flag mask where each set flag picks a drag phase that sends the message; the default
		/// sends only on release.
		/// </summary>
		[SerializeField] [EnumFlagMask] private DragState dragState = DragState.DragEnd;
		[SerializeField] bool disableWorldInput = true;
		[SerializeField] bool disableTouchKit = true;
		[SerializeField] public bool useRigidbodyOnDrop = true;

		public UISprite Icon
		{
			get { return image; }
		}

		/// <summary>
		/// Null until Start runs, so an OnDisable before Start skips the position reset.
		/// </summary>
		private Vector3? initialLocalPosition;

		private void OnApplicationPause(bool pauseStatus)
		{
			// A pause or focus change cancels whichever item is dragging, not only this one.
			if (Current != null)
				Current.Cancel();
		}

		private void OnApplicationFocus(bool focusStatus)
		{
			if (Current != null)
				Current.Cancel();
		}

		protected override void Start()
		{
			base.Start();
			initialLocalPosition = transform.localPosition;
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			if (initialLocalPosition != null)
				transform.localPosition = initialLocalPosition.Value;

			Cancel();
		}

		protected override void OnDragDropStart()
		{
			if (Current != null)
				Current.Cancel();

			// Cancel any scaling animation, which is with a destroy object component
			var destroy = GetComponentsInChildren<UIDestroyWhenDragged>();
			// Destroys whole child objects that carry UIDestroyWhenDragged, not only the
			// component.
			for (int i = 0, imax = destroy.Length; i < imax; ++i)
				Destroy(destroy[i].gameObject);

			 base.OnDragDropStart();

			TutorialManager.CancelTutorialAnimations();

			// Set after the previous Current was cancelled, so Current names the one item now
			// dragging.
			Current = this;
			MonoBehaviourSingleton<UI3DBlocker>.Instance.BlockerActive = false;
			if (disableTouchKit)
				TouchKit.instance.enabled= false;

			if (disableWorldInput && UIWorldInputHelper.Current) {
				UIWorldInputHelper.Current.Pause();
			}

			if ((dragState & DragState.DragStart) == DragState.DragStart)
				NotifyHoveredObject(message);
		}

		protected virtual void OnDragOver()
		{
			if ((dragState & DragState.DragOver) == DragState.DragOver)
				NotifyHoveredObject(message);
		}

		protected override void OnDragDropRelease(GameObject surface)
		{
			// When the surface's collider is on a rigidbody, the drop goes to the rigidbody's
			// object, so a child collider reports its rigidbody root.
			if (useRigidbodyOnDrop && surface && surface.collider && surface.collider.attachedRigidbody) {
				surface = surface.collider.attachedRigidbody.gameObject;
			}

			if (initialLocalPosition != null) {
				// Springs back with strength 15 while ignoring time scale, so it still returns
				// when time is scaled to zero.
				var tween = SpringPosition.Begin(gameObject, initialLocalPosition.Value, 15f);
				tween.ignoreTimeScale = true;
			}

			base.OnDragDropRelease(surface);

			if ((dragState & DragState.DragEnd) == DragState.DragEnd)
				NotifyHoveredObject(message);
			
			if (disableWorldInput && UIWorldInputHelper.Current) {
				UIWorldInputHelper.Current.Continue();
			}
			
			if (disableTouchKit)
				TouchKit.instance.enabled = true;

			if (Current == this) Current = null;
			MonoBehaviourSingleton<UI3DBlocker>.Instance.BlockerActive = true;
		}

		public virtual void Cancel()
		{
			StopDragging(null);

			// Input is restored only when this item is the one dragging, so cancelling an idle
			// item leaves another drag's pauses untouched.
			if (Current == this) {
				if (disableWorldInput && UIWorldInputHelper.Current) {
					UIWorldInputHelper.Current.Continue();
				}
				
				if (disableTouchKit) {
					TouchKit.instance.enabled = true;			
				}
				Current = null;
			}
		}

		private void NotifyHoveredObject(string message)
		{
			// A null or empty message sends nothing; SendMessage passes this item's object and
			// does not fail when the receiver lacks the method.
			if (!string.IsNullOrEmpty(message)) {
				var go = UICamera.hoveredObject;
				if (useRigidbodyOnDrop && go && go.collider && go.collider.attachedRigidbody) {
					go = go.collider.attachedRigidbody.gameObject;
				}
				
				if (go) {
					go.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
