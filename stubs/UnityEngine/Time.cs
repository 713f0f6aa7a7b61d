// Stand-in for the Unity engine: Time, the game clock advanced by the engine's frames (a fixed step per frame).
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		internal static double s_Unscaled;
		internal static double s_FixedTime;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)s_Time; } }
		public static float unscaledTime { get { return (float)s_Unscaled; } }
		public static float fixedTime { get { return (float)s_FixedTime; } }
		// Counted in the engine's frames, so runs are the same every time.
		public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Reset()
		{
			s_Time = s_Unscaled = s_FixedTime = 0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
