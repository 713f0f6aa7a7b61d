// Stand-in for the Unity engine: Debug, which writes each message as one line to standard output; lines are not drawn.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		private static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + text.Replace("\r", "").Replace("\n", " | "));
		}

		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context is ignored here, while Unity uses it to highlight that object when the
		/// console entry is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }

		/// <summary>
		/// Only the first stack-trace line is kept, unlike Unity, which logs the whole trace.
		/// </summary>
		public static void LogException(Exception exception)
		{
			string where = exception.StackTrace == null ? "" : " " + exception.StackTrace.Trim().Split('\n')[0].Trim();
			Write("Exception: ", exception.GetType().FullName + ": " + exception.Message + where);
		}

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void Assert(bool condition)
		{
			if (!condition) {
				Write("Assertion failed", "");
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition) {
				Write("Assertion failed: ", message);
			}
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
