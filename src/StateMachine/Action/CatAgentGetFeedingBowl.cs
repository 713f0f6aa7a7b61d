/*
 * On entry, stores the feeding bowl game object of the agent's cat box, leaving the parameter
 * unchanged without a box, then finishes.
 */
using UnityEngine;

namespace StateMachine.Action {

	[System.Serializable]
	[Info (category = "CatAgent")]
	public class CatAgentGetFeedingBowl : CatAgentAction {

		[RequiredField]
		[Tooltip("Store the feeding bowl.")]
		public ObjectParameter storeObject;

		public override void OnEnter () {
			base.OnEnter ();

			if (!enabled) {
				return;
			}
			var catbox = catAgent.CatBox;
			if (catbox) {
				storeObject.Value = catbox.FeedingBowl.gameObject; 
			}
			Finish ();
		}

	}

}
