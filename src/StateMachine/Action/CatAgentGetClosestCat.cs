/*
 * Stores the agent's closest cat in a parameter on entry, and keeps refreshing it each update when
 * everyFrame is set.
 */
using UnityEngine;

namespace StateMachine.Action {

	[System.Serializable]
	[Info (category = "CatAgent")]
	public class CatAgentGetClosestCat : CatAgentAction {
	
		[RequiredField]
		[Tooltip("Store the closest cat.")]
		public ObjectParameter storeObject;			
		
		[Tooltip("Execute the action every frame.")]
		public bool everyFrame = false;

		
		public override void OnEnter () {
			base.OnEnter ();
			
			if (!enabled) {
				return;
			}

			if (catAgent != null) {				
				storeObject.Value = catAgent.ClosestCat;
			}

			// Not finishing keeps the action running, so OnUpdate goes on overwriting the stored
			// cat.
			if (!everyFrame) {
				Finish ();
			}
		}

		public override void OnUpdate () {
			if (catAgent) {
				storeObject.Value = catAgent.ClosestCat;
			}
		}
	}
}
