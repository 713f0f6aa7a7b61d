using System;

using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// Node base class. Execution nodes (targeted by an arrow on the editor) should subclass this instead.
	/// </summary>
	[System.Serializable]
	public class Node : ScriptableObject
	{
		[HideInInspector]
		public bool 						enabled 			= true;

		/// <summary>
		/// Editor view state only. It is never saved with the asset.
		/// </summary>
		[NonSerialized, HideInInspector]
		public bool							foldout				= true;

        private void OnEnable()
        {
            // Keeps node assets out of the hierarchy view.
            base.hideFlags = HideFlags.HideInHierarchy;
        }
    }

}
