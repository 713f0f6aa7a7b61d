using UnityEngine;

namespace StateMachine.Action
{
	/// <summary>
	/// Walks the agent to the target object's position; finishes on arrival (or when the way
	/// fails).
	/// </summary>
	[System.Serializable]
	[Info(category = "WorldAgent")]
	public class WorldAgentSteerTowards : WorldAgentAction
	{
		[RequiredField]
		[Tooltip("The object to walk to.")]
		public ObjectParameter target;

		public override void OnEnter()
		{
			base.OnEnter();
			if (!enabled) return;

			GameObject targetObject = target.Value as GameObject;
			if (targetObject == null)
			{
				Finish();
				return;
			}

			worldAgent.SteerTowards(targetObject.transform.position, true, (bool reached) => {
				Finish();
			});
		}

		public override void OnExit()
		{
			if (worldAgent)
				worldAgent.StopSteering();
		}
	}
}
