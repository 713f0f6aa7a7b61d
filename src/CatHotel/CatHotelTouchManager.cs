using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Follows the fingers on the screen through the world: each touch is cast from the main camera
	/// into the colliders of the layer mask, and the manager reports when a finger begins on,
	/// enters, moves over, exits or ends on a collider's object. With NotifyCollider it also sends
	/// OnTouchEnter/OnTouchMove/OnTouchExit/OnTouchEnded(Touch) to that object itself.
	/// It updates itself every frame unless paused; UpdateTouch updates it at once (at most once a
	/// frame).
	/// </summary>
	public class CatHotelTouchManager : IPausable
	{
		private readonly int layerMask;
		private readonly Dictionary<int, GameObject> touchedObjects = new Dictionary<int, GameObject>();
		private readonly Coroutine updateRoutine;
		private int lastUpdateFrame = -1;

		public event Action<Touch, GameObject> OnTouchColliderBegin;
		public event Action<Touch, GameObject> OnTouchColliderEnter;
		public event Action<Touch, GameObject> OnTouchColliderMove;
		public event Action<Touch, GameObject> OnTouchColliderExit;
		public event Action<Touch, GameObject> OnTouchColliderEnded;

		public CatHotelTouchManager(LayerMask layerMask)
		{
			this.layerMask = layerMask;
			NotifyCollider = true;
			updateRoutine = Coroutine.Create(UpdateEveryFrame());
		}

		/// <summary>
		/// Whether the touched objects also get the touch messages themselves.
		/// </summary>
		public bool NotifyCollider { get; set; }

		public bool IsPaused
		{
			get { return updateRoutine.IsPaused; }
		}

		/// <summary>
		/// Stops updating every frame; UpdateTouch still works.
		/// </summary>
		public bool Pause()
		{
			return updateRoutine.Pause();
		}

		public bool Continue()
		{
			return updateRoutine.Continue();
		}

		public void UpdateTouch()
		{
			if (lastUpdateFrame == Time.frameCount)
				return;
			lastUpdateFrame = Time.frameCount;

			Touch[] touches = InputHelper.Touches;

			// Fingers that left the screen unseen exit their object.
			foreach (var fingerId in new List<int>(touchedObjects.Keys))
			{
				if (Array.FindIndex(touches, t => t.fingerId == fingerId) < 0)
				{
					GameObject left = touchedObjects[fingerId];
					touchedObjects.Remove(fingerId);
					if (left)
						Raise(OnTouchColliderExit, "OnTouchExit", default(Touch), left);
				}
			}

			Camera camera = Camera.main;
			if (!camera)
				return;

			foreach (var touch in touches)
			{
				GameObject hit = null;
				RaycastHit hitInfo;
				if (Physics.Raycast(camera.ScreenPointToRay(touch.position), out hitInfo, Mathf.Infinity, layerMask))
					hit = hitInfo.collider.gameObject;

				GameObject previous;
				touchedObjects.TryGetValue(touch.fingerId, out previous);
				if (!previous)
					previous = null;

				switch (touch.phase)
				{
					case TouchPhase.Began:
						if (previous)
							Raise(OnTouchColliderExit, "OnTouchExit", touch, previous);
						touchedObjects[touch.fingerId] = hit;
						if (hit)
							Raise(OnTouchColliderBegin, "OnTouchEnter", touch, hit);
						break;

					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						if (hit != previous)
						{
							if (previous)
								Raise(OnTouchColliderExit, "OnTouchExit", touch, previous);
							touchedObjects[touch.fingerId] = hit;
							if (hit)
								Raise(OnTouchColliderEnter, "OnTouchEnter", touch, hit);
						}
						else if (hit && touch.phase == TouchPhase.Moved)
						{
							Raise(OnTouchColliderMove, "OnTouchMove", touch, hit);
						}
						break;

					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						touchedObjects.Remove(touch.fingerId);
						if (previous && hit != previous)
							Raise(OnTouchColliderExit, "OnTouchExit", touch, previous);
						if (hit)
							Raise(OnTouchColliderEnded, "OnTouchEnded", touch, hit);
						break;
				}
			}
		}

		private void Raise(Action<Touch, GameObject> handler, string message, Touch touch, GameObject go)
		{
			if (handler != null)
				handler(touch, go);

			if (NotifyCollider && go)
				go.SendMessage(message, touch, SendMessageOptions.DontRequireReceiver);
		}

		private IEnumerator UpdateEveryFrame()
		{
			while (true)
			{
				UpdateTouch();
				yield return null;
			}
		}
	}
}
