using UnityEngine;

namespace StateMachine.Action
{
	/// <summary>
	/// Walks the agent to a random point on the floor within radius of where it stands; finishes on
	/// arrival.
	/// </summary>
	[System.Serializable]
	[Info(category = "WorldAgent")]
	public class WorldAgentWander : WorldAgentAction
	{
		[Tooltip("How far from its position the agent may walk.")]
		public FloatParameter radius;

		public override void OnEnter()
		{
			base.OnEnter();
			if (!enabled) return;

			Vector2 offset = Random.insideUnitCircle * radius.Value;
			Vector3 destination = worldAgent.transform.position + new Vector3(offset.x, 0.0f, offset.y);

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
