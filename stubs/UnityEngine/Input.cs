// Stand-in for the Unity engine: Input, the touches and keys the start program or a test sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static Touch[] s_Touches = new Touch[0];
		private static bool s_TouchesUsed;
		private static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		private static Vector3 s_MousePosition;

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		// The first touch stands for the mouse, as on a phone.
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_Touches.Length > 0 && s_Touches[0].phase == TouchPhase.Began;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_Touches.Length > 0 && s_Touches[0].phase != TouchPhase.Canceled;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_Touches.Length > 0 && (s_Touches[0].phase == TouchPhase.Ended || s_Touches[0].phase == TouchPhase.Canceled);
		}

		// True during the one frame after PressKey.
		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		// Stand-in only: the touches of the next frame (they are gone after it).
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
			s_TouchesUsed = false;
			if (s_Touches.Length > 0) {
				s_MousePosition = new Vector3(s_Touches[0].position.x, s_Touches[0].position.y, 0f);
			}
		}

		// Stand-in only: the key goes down in the next frame, for that frame.
		public static void PressKey(KeyCode key)
		{
			s_PendingKeys.Add(key);
		}

		internal static void BeginFrame()
		{
			s_KeysDown.Clear();
			s_KeysDown.UnionWith(s_PendingKeys);
			s_PendingKeys.Clear();
			if (s_Touches.Length > 0) {
				s_TouchesUsed = true;
			}
		}

		internal static void EndFrame()
		{
			s_KeysDown.Clear();
			if (s_TouchesUsed) {
				s_Touches = new Touch[0];
				s_TouchesUsed = false;
			}
		}

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_TouchesUsed = false;
			s_PendingKeys.Clear();
			s_KeysDown.Clear();
			s_MousePosition = Vector3.zero;
		}
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323
	}
}
