using UnityEngine;
using System;
using System.Reflection;

namespace StateMachine.Condition {
	[Serializable]
	public class StateCondition : Node {

		protected StateMachine stateMachine;

		/// <summary>
		/// Must run before Validate so parameters can resolve references through this machine.
		/// GetFields() without flags sees public fields only; null fields are skipped.
		/// </summary>
		public void Initialize(StateMachine stateMachine) {
			this.stateMachine = stateMachine;
			
			// Get each NamedParameter field and give it a reference to the state machine
			FieldInfo[] fields = this.GetType().GetFields();
			for (int i = 0; i < fields.Length; i++) {
				if (fields[i].FieldType.IsSubclassOf(typeof(NamedParameter))) {
					NamedParameter parameter = (NamedParameter)fields[i].GetValue(this);
					if (parameter != null)
						parameter.stateMachine = stateMachine;
				}
			}
		}
		
		private void OnEnable() {
			// Make sure this object is not visible in the Hierarchy
			this.hideFlags = HideFlags.HideInHierarchy;
		}
		
		public virtual void OnEnter() {
		}
		
		public virtual void OnExit() {
		}
		
		/// <summary>
		/// The base condition never passes; subclasses override it.
		/// </summary>
		public virtual bool Validate() { 
			return false;
		}
		
		/// <summary>
		/// Destroys each parameter asset, then this condition; true allows destroying assets.
		/// </summary>
		public void DeleteConditon() {
			
			// Need to delete component assets as well
			FieldInfo[] fields = this.GetType().GetFields();
			for (int i = 0; i < fields.Length; i++) {
				if (fields[i].FieldType.IsSubclassOf(typeof(NamedParameter))) {
					NamedParameter parameter = (NamedParameter)fields[i].GetValue(this);
					UnityEngine.Object.DestroyImmediate(parameter, true);
				}
			}
			
			UnityEngine.Object.DestroyImmediate(this, true);
			
		}
		
	}

}
