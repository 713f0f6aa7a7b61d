using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// The player's finger: touches set on the engine's Input frame by frame, as a finger on the
	/// screen would make them; the UI library's camera and the game read them from there.
	/// </summary>
	public static class Finger
	{
		private const int FingerId = 0;

		/// <summary>
		/// The screen point of an object: UI objects through the UI camera that draws their layer,
		/// world objects through the main camera. False when it is not on the screen.
		/// </summary>
		public static bool ScreenPoint(GameObject go, out Vector2 point)
		{
			point = Vector2.zero;
			Camera cam = null;
			if (go.layer == SceneKit.UILayer)
			{
				UICamera ui = UICamera.FindCameraForLayer(go.layer);
				cam = ui != null ? ui.cachedCamera : null;
			}
			else
			{
				cam = Camera.main;
			}
			if (cam == null)
			{
				return false;
			}
			Collider c = go.GetComponent<Collider>();
			Vector3 world = c != null ? c.bounds.center : go.transform.position;
			Vector3 screen = cam.WorldToScreenPoint(world);
			point = new Vector2(screen.x, screen.y);
			return screen.z > 0f && screen.x >= 0f && screen.y >= 0f && screen.x <= Screen.width && screen.y <= Screen.height;
		}

		/// <summary>
		/// A tap: down in one frame, up in the next, at the same point.
		/// </summary>
		public static void Tap(Vector2 point)
		{
			Touch(point, Vector2.zero, TouchPhase.Began);
			Touch(point, Vector2.zero, TouchPhase.Ended);
		}

		/// <summary>
		/// Down at from, moving to to in steps (one a frame), resting there, then up.
		/// </summary>
		public static void Drag(Vector2 from, Vector2 to, int steps)
		{
			Touch(from, Vector2.zero, TouchPhase.Began);
			Vector2 last = from;
			for (int i = 1; i <= steps; i++)
			{
				Vector2 p = Vector2.Lerp(from, to, i / (float)steps);
				Touch(p, p - last, TouchPhase.Moved);
				last = p;
			}
			Touch(to, Vector2.zero, TouchPhase.Stationary);
			Touch(to, Vector2.zero, TouchPhase.Ended);
		}

		/// <summary>
		/// Strokes over the point for the given seconds of game time: the finger goes down left of
		/// it, moves 40 pixels across it in six frames (too short for a swipe) and is lifted, then
		/// strokes back the other way.
		/// </summary>
		public static void Stroke(Vector2 point, float seconds)
		{
			float start = Time.time;
			float direction = 1f;
			while (Time.time - start < seconds && !Engine.HasQuit)
			{
				Vector2 from = point - new Vector2(20f * direction, 0f);
				Vector2 to = point + new Vector2(20f * direction, 0f);
				Drag(from, to, 6);
				Lift();
				direction = -direction;
			}
		}

		/// <summary>
		/// Grooming: down on the tool at from, carried onto the point, rubbed 40 pixels back and
		/// forth over it (six frames each way) for the given seconds of game time, let go there.
		/// </summary>
		public static void Groom(Vector2 from, Vector2 point, float seconds)
		{
			Touch(from, Vector2.zero, TouchPhase.Began);
			Vector2 last = from;
			for (int i = 1; i <= 8; i++)
			{
				Vector2 p = Vector2.Lerp(from, point, i / 8f);
				Touch(p, p - last, TouchPhase.Moved);
				last = p;
			}
			float start = Time.time;
			float direction = 1f;
			while (Time.time - start < seconds && !Engine.HasQuit)
			{
				Vector2 to = point + new Vector2(20f * direction, 0f);
				Vector2 begin = last;
				for (int i = 1; i <= 6; i++)
				{
					Vector2 p = Vector2.Lerp(begin, to, i / 6f);
					Touch(p, p - last, TouchPhase.Moved);
					last = p;
				}
				direction = -direction;
			}
			Touch(last, Vector2.zero, TouchPhase.Ended);
		}

		/// <summary>
		/// A drawn line: down at the first point, through each next one in four frames, then up.
		/// </summary>
		public static void Draw(Vector2[] points)
		{
			Touch(points[0], Vector2.zero, TouchPhase.Began);
			Vector2 last = points[0];
			for (int n = 1; n < points.Length; n++)
			{
				Vector2 begin = last;
				for (int i = 1; i <= 4; i++)
				{
					Vector2 p = Vector2.Lerp(begin, points[n], i / 4f);
					Touch(p, p - last, TouchPhase.Moved);
					last = p;
				}
			}
			Touch(last, Vector2.zero, TouchPhase.Ended);
		}

		/// <summary>
		/// A quick swipe across the middle of the screen.
		/// </summary>
		public static void Swipe(Vector2 direction)
		{
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Vector2 from = centre - direction * 200f;
			Drag(from, centre + direction * 200f, 4);
		}

		/// <summary>
		/// A pinch: two fingers down either side of the middle of the screen, 100 pixels from it
		/// (out: spreading to 500) or 500 pixels from it (in: closing to 100), moving over eight
		/// frames, then up.
		/// </summary>
		public static void Pinch(bool spread)
		{
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Vector2 from = new Vector2(spread ? 100f : 500f, 0f);
			Vector2 to = new Vector2(spread ? 500f : 100f, 0f);
			Touches(centre, from, Vector2.zero, TouchPhase.Began);
			Vector2 last = from;
			for (int i = 1; i <= 8; i++)
			{
				Vector2 p = Vector2.Lerp(from, to, i / 8f);
				Touches(centre, p, p - last, TouchPhase.Moved);
				last = p;
			}
			Touches(centre, to, Vector2.zero, TouchPhase.Ended);
		}

		// One frame with no finger on the screen.
		private static void Lift()
		{
			Input.SetTouches();
			Engine.Step();
		}

		// One frame with the finger in this phase.
		private static void Touch(Vector2 position, Vector2 delta, TouchPhase phase)
		{
			Input.SetTouches(NewTouch(FingerId, position, delta, phase));
			Engine.Step();
		}

		// One frame with two fingers in this phase, at the offset either side of the centre.
		private static void Touches(Vector2 centre, Vector2 offset, Vector2 delta, TouchPhase phase)
		{
			Input.SetTouches(NewTouch(FingerId, centre - offset, -delta, phase), NewTouch(FingerId + 1, centre + offset, delta, phase));
			Engine.Step();
		}

		private static UnityEngine.Touch NewTouch(int fingerId, Vector2 position, Vector2 delta, TouchPhase phase)
		{
			UnityEngine.Touch t = new UnityEngine.Touch();
			t.fingerId = fingerId;
			t.position = position;
			t.deltaPosition = delta;
			t.deltaTime = Engine.FrameTime;
			t.tapCount = 1;
			t.phase = phase;
			return t;
		}
	}
}
