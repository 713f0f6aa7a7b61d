// Stand-in for the Unity engine: YieldInstruction and the values a coroutine can yield (WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// Resumes the coroutine once this much scaled game time has passed.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// Resumes the coroutine at the end of the frame, after LateUpdate.
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A job that runs over some frames (scene loads); yielding it waits until it is done.
	public class AsyncOperation : YieldInstruction
	{
		internal int m_Frames;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority { get; set; }
	}
}
