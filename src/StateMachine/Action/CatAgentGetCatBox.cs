/*
 * On entry, stores the agent's cat box game object in a parameter when one exists, then finishes
 * at once, leaving the parameter unchanged without a box.
 */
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

			var catbox = catAgent.CatBox;
			if (catbox) {
				storeObject.Value = catbox.gameObject; 
			}
			Finish ();
		}

	}

}
