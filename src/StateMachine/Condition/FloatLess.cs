/*
 * Passes only while the parameter is strictly below the second parameter's value; for example, 2
 * against 2 fails.
 */
using System;

namespace StateMachine.Condition
{
	[Serializable]
	[Info(category = "Parameter", description = "Passes while a float parameter is below a value.", url = "")]
	public class FloatLess : StateCondition
	{
		[Tooltip("Parameter to test.")]
		[RequiredField]
		public FloatParameter parameter;

		[Tooltip("Value to test with.")]
		public FloatParameter value;

		public override bool Validate()
		{
			return parameter.Value < value.Value;
		}
	}
}
