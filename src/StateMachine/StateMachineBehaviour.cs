using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// Runs one state machine on its GameObject, one step each frame. SetStateMachine swaps the graph:
	/// the old one leaves its state, and a copy of the new asset bound to this GameObject starts in
	/// its first state.
	/// </summary>
	public class StateMachineBehaviour : MonoBehaviour
	{
		public StateMachine executingStateMachine { get; private set; }

		public void SetStateMachine(StateMachine stateMachine)
		{
			if (executingStateMachine)
			{
				executingStateMachine.ExitState();
			}

			executingStateMachine = stateMachine ? stateMachine.Instantiate(gameObject) : null;
		}

		private void Update()
		{
			if (executingStateMachine)
			{
				executingStateMachine.Tick();
			}
		}

		private void OnDisable()
		{
			if (executingStateMachine)
			{
				executingStateMachine.ExitState();
			}
		}
	}
}
