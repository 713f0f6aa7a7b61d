/*
 * A state-machine condition that passes when the bool parameter's current value equals value,
 * which defaults to true.
 */
using System;

namespace StateMachine.Condition
{
	[Serializable]
	[Info(category = "Parameter", description = "Compares a bool parameter with a value.", url = "")]
	public class BoolEquals : StateCondition
	{
		[Tooltip("Parameter to test.")]
		[RequiredField]
		public BoolParameter parameter;

		public bool value = true;

		public override bool Validate()
		{
			return parameter.Value == value;
		}
	}
}
