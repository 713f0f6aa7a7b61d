using UnityEngine;

namespace StateMachine.Action
{
	/// <summary>
	/// Walks the agent the given distance straight away from a position; finishes on arrival (or
	/// when the way fails).
	/// </summary>
	[System.Serializable]
	[Info(category = "WorldAgent")]
	public class WorldAgentSteerAway : WorldAgentAction
	{
		[RequiredField]
		[Tooltip("The position to walk away from.")]
		public Vector3Parameter position;

		[Tooltip("How far to walk.")]
		public FloatParameter distance;

		public override void OnEnter()
		{
			base.OnEnter();
			if (!enabled) return;

			Vector3 away = worldAgent.transform.position - position.Value;
			away.y = 0.0f;
			Vector3 destination = worldAgent.transform.position + away.normalized * distance.Value;

			worldAgent.SteerTowards(destination, true, (bool reached) => {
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
