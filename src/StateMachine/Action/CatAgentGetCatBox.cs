using UnityEngine;

namespace StateMachine.Action {

	[System.Serializable]
	[Info (category = "CatAgent")]
	public class CatAgentGetCatBox : CatAgentAction {

		[RequiredField]
		[Tooltip("Store the catBox.")]
		public ObjectParameter storeObject;

		public override void OnEnter () {
			base.OnEnter ();

			if (!enabled) {
				return;
			}

			// Assumes the agent has a room; no null check is made here.
			storeObject.Value = catAgent.CatBox.gameObject; 
			Finish ();
		}

	}

}
