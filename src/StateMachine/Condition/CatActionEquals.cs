/*
 * A condition that passes when two action-type parameters hold the same value. With equals
 * cleared, it passes when they differ.
 */
using UnityEngine;
using System;

namespace StateMachine.Condition {
	[Serializable]
	[Info(category = "Parameter", description = "Compares two float values.", url = "")]
	public class CatActionEquals : StateCondition {
		
		[Tooltip("Parameter to test.")]
		[RequiredField]
		public CatActionTypeParameter parameter;
		[Tooltip("Value to test with.")]
		public CatActionTypeParameter value;
		public bool equals = true;
		
		public override bool Validate() {
			// For example, equals=false with both values equal gives (true)==false, which is
			// false.
			return (parameter.Value == value.Value) == equals;
		}
		
	}
	
}
