// Stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts; runs coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the routine at once up to its first yield; the result can be yielded to wait for the routine's end.
		// Routines stop when this object is destroyed or deactivated.
		public YieldInstruction StartCoroutine(IEnumerator routine)
		{
			if (routine == null) {
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (m_Destroyed || !gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Routine r = new Routine(this, routine);
			Routine.s_All.Add(r);
			r.Step();
			return r;
		}
	}
}
