/*
 * Turns TouchKit pinch and single-finger pan gestures into events. While this component is
 * enabled, those events are forwarded to the IsometricCamera singleton, but only while the
 * collider on this object is pressed. During a pinch the pan recognizer is disabled. A pinch, or a
 * pan that drags past clickDeltaTolerance, pauses the sibling UIWorldInputHelper, and the
 * completion handlers resume it. Pause and Continue implement IPausable by toggling the collider.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	[AddComponentMenu("CatHotel/UI/Camera InputHelper")]
	public class UICameraInputHelper : MonoBehaviourSingleton<UICameraInputHelper>, IPausable {
		public event Action<float> OnPinchGesture;
		public event Action OnPinchGestureCompleted;

		public event Action<Vector2, Vector2> OnPanGesture;
		public event Action OnPanGestureCompleted;

		/// <summary>
		/// Movement threshold in inches. It is compared squared, so 0.25 gives 0.0625.
		/// </summary>
		[SerializeField] private float clickDeltaTolerance = 0.25f;
		private TKPinchRecognizer pinchRecognizer;
		private TKPanRecognizer panRecognizer;
		private bool isPressed = false;
		private bool isHovered = false;
		private UIWorldInputHelper worldInputHelper;
		/// <summary>
		/// Sum of squared per-frame finger movements in inches. It is reset when a pan completes.
		/// </summary>
		private float deltaInches;
		#region SINGLETON
		/// <summary>
		/// The singleton is not kept across scene loads.
		/// </summary>
		protected override bool DoNotDestroyOnLoad { get { return false; } }
		#endregion
		protected override void OnAwake() {
			base.OnAwake();
			worldInputHelper = GetComponent<UIWorldInputHelper>();
			pinchRecognizer = new TKPinchRecognizer();
			pinchRecognizer.gestureRecognizedEvent += HandlePinchGestureEvent;
			pinchRecognizer.gestureCompleteEvent += HandlePinchGestureCompletedEvent;
			TouchKit.addGestureRecognizer(pinchRecognizer);
			
			panRecognizer = new TKPanRecognizer();
			panRecognizer.gestureRecognizedEvent += HandlePanGestureEvent;
			panRecognizer.gestureCompleteEvent += HandlePanGestureCompletedEvent;
			panRecognizer.maximumNumberOfTouches = 1;
			TouchKit.addGestureRecognizer(panRecognizer);
		}

		protected override void OnShutdown() {
			base.OnShutdown();
			// Both recognizers were registered in OnAwake and are unregistered here.
			TouchKit.removeGestureRecognizer(pinchRecognizer);
			TouchKit.removeGestureRecognizer(panRecognizer);
		}
		
		protected override void OnEnable() {
			base.OnEnable();
			if (MonoBehaviourSingleton<IsometricCamera>.Instance) {
				// These subscriptions are paired with the removals in OnDisable, so the camera
				// receives gestures only while this component is enabled. If the camera singleton
				// is missing at enable time, nothing is wired.
				OnPanGesture += MonoBehaviourSingleton<IsometricCamera>.Instance.HandlePanGestureEvent;
				OnPanGestureCompleted += MonoBehaviourSingleton<IsometricCamera>.Instance.HandlePanGestureCompletedEvent;
				OnPinchGesture += MonoBehaviourSingleton<IsometricCamera>.Instance.HandlePinchGestureEvent;
				OnPinchGestureCompleted += MonoBehaviourSingleton<IsometricCamera>.Instance.HandlePinchGestureCompletedEvent;
			} else {
				Debug.LogWarning("Can't find IsometricCamera singleton.");
			}
			// Seeded from NGUI's current hover target, then tracked by OnPress.
			isPressed = (UICamera.hoveredObject == cachedGameObject);
		}
		
		void OnDisable() {
			if (MonoBehaviourSingleton<IsometricCamera>.Instance) {
				OnPanGesture -= MonoBehaviourSingleton<IsometricCamera>.Instance.HandlePanGestureEvent;
				OnPanGestureCompleted -= MonoBehaviourSingleton<IsometricCamera>.Instance.HandlePanGestureCompletedEvent;
				OnPinchGesture -= MonoBehaviourSingleton<IsometricCamera>.Instance.HandlePinchGestureEvent;
				OnPinchGestureCompleted -= MonoBehaviourSingleton<IsometricCamera>.Instance.HandlePinchGestureCompletedEvent;
			} else {
				Debug.LogWarning("Can't find IsometricCamera singleton.");
			}
			isPressed = false;
		}

		void Update() {
		}

		/// <summary>
		/// NGUI press callback for this object's collider. The flag gates pan and pinch forwarding.
		/// </summary>
		void OnPress(bool pressed) {
			this.isPressed = pressed;
		}

		void OnHover(bool isOver) {
			isHovered = isOver;
		}

		private void HandlePinchGestureEvent(TKPinchRecognizer recognizer) {
			// Pans stay off for the rest of the pinch even when nothing is forwarded. The
			// completion handler resets and re-enables them.
			panRecognizer.enabled = false;
			if (isPressed && OnPinchGesture != null) {
				// NaN scale deltas are dropped with a warning instead of reaching the camera.
				if (!float.IsNaN(recognizer.deltaScale)) {
					OnPinchGesture.Invoke(recognizer.deltaScale);
				} else {
					Debug.LogWarning("TKPinchRecognizer deltaScale is NaN");
				}
				
				worldInputHelper.Pause();
			}
		}

		private void HandlePinchGestureCompletedEvent(TKPinchRecognizer recognizer) {
			panRecognizer.reset();
			panRecognizer.enabled = true;
			if (OnPinchGestureCompleted != null) {
				OnPinchGestureCompleted.Invoke();
			}
			
			worldInputHelper.Continue();
		}

		private void HandlePanGestureEvent(TKPanRecognizer recognizer) {
			if (isPressed && OnPanGesture != null) {
				OnPanGesture.Invoke(recognizer.touchLocation(), recognizer.deltaTranslation);
			}

			// Accumulation reads the first raw touch regardless of isPressed. Example: frames
			// moving 0.15 in each add 0.0225, reaching 0.0675 ≥ 0.0625 on the third and pausing
			// world input.
			if (InputHelper.TouchCount >= 1) {
				Touch finger0 = InputHelper.Touches[0];
				deltaInches += TouchExtension.GetDpiDelta(finger0).sqrMagnitude;

				if (deltaInches >= (clickDeltaTolerance * clickDeltaTolerance)) {
					worldInputHelper.Pause();
				}
			}
		}

		private void HandlePanGestureCompletedEvent(TKPanRecognizer recognizer) {
			if ( OnPanGestureCompleted != null ) {
				OnPanGestureCompleted.Invoke();
			}
			// Reset so the next pan measures its threshold from zero.
			deltaInches = 0;
			worldInputHelper.Continue();
		}

		public bool IsPaused {
			get;
			private set;
		}

		/// <summary>
		/// Returns true only when going from running to paused. Repeated calls return false and
		/// leave the collider disabled.
		/// </summary>
		public bool Pause() {
			if (!IsPaused) {
				collider.enabled = false;
				IsPaused = true;
				return true;
			}

			return false;
		}

		public bool Continue() {
			if (IsPaused) {
				collider.enabled = true;
				IsPaused = false;
				return true;
			}
			
			return false;
		}
	}
}
