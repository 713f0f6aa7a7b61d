using UnityEngine;

namespace StateMachine.Action
{
	/// <summary>
	/// Walks the agent to a random point on the floor within radius of where it stood when the
	/// graph first ran this action (so it roams around that spot); finishes on arrival.
	/// </summary>
	[System.Serializable]
	[Info(category = "WorldAgent")]
	public class WorldAgentWander : WorldAgentAction
	{
		[Tooltip("How far from that spot the agent may walk.")]
		public FloatParameter radius;

		[System.NonSerialized]
		private bool hasCenter;

		[System.NonSerialized]
		private Vector3 center;

		public override void OnEnter()
		{
			base.OnEnter();
			if (!enabled) return;

			if (!hasCenter)
			{
				center = worldAgent.transform.position;
				hasCenter = true;
			}

			Vector2 offset = Random.insideUnitCircle * radius.Value;
			Vector3 destination = center + new Vector3(offset.x, 0.0f, offset.y);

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
