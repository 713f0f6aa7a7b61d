using System;
using UnityEngine;

namespace StateMachine.Action
{
	/// <summary>
	/// An action of a state. When the state is entered OnEnter runs, then OnUpdate every frame until
	/// the action calls Finish (or the state is left, which calls OnExit).
	/// </summary>
	[Serializable]
	public class StateAction : Node
	{
		[NonSerialized]
		protected StateMachine stateMachine;

		public bool IsFinished { get; private set; }

		public StateMachine Root
		{
			get { return stateMachine; }
		}

		public void Initialize(StateMachine stateMachine)
		{
			this.stateMachine = stateMachine;
		}

		/// <summary>
		/// Called by the state machine before OnEnter: the action is not finished again.
		/// </summary>
		public void Restart()
		{
			IsFinished = false;
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnExit()
		{
		}

		public void Finish()
		{
			IsFinished = true;
		}
	}
}
