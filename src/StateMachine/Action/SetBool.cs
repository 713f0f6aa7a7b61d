namespace StateMachine.Action
{
	/// <summary>
	/// Writes a value into a bool parameter (through its reference into the graph's parameter).
	/// </summary>
	[System.Serializable]
	[Info(category = "Parameter")]
	public class SetBool : StateAction
	{
		[RequiredField(DefaultReference.None, false, true)]
		[Tooltip("The parameter to set.")]
		public BoolParameter parameter;

		[Tooltip("The value to set.")]
		public bool value;

		public override void OnEnter()
		{
			parameter.Value = value;
			Finish();
		}
	}
}
