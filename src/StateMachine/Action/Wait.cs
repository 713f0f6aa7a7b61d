using UnityEngine;

namespace StateMachine.Action
{
	/// <summary>
	/// Finishes after the given number of seconds.
	/// </summary>
	[System.Serializable]
	[Info(category = "Time")]
	public class Wait : StateAction
	{
		[Tooltip("Seconds to wait.")]
		public FloatParameter time;

		private float elapsed;

		public override void OnEnter()
		{
			elapsed = 0.0f;
		}

		public override void OnUpdate()
		{
			elapsed += Time.deltaTime;
			if (elapsed >= time.Value)
			{
				Finish();
			}
		}
	}
}
