using System;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// Same rules as BoolParameter: a reference is looked up in the state machine, then in the
	/// global collection, on every read and write.
	/// </summary>
	[Serializable]
	public class Vector3Parameter : NamedParameter
	{
		[SerializeField]
		private Vector3 value;

		public Vector3 Value
		{
			get
			{
				if (!IsConstant)
				{
					Vector3Parameter param = (Vector3Parameter)stateMachine.GetPrameter(Reference);
					if (param == null)
						param = (Vector3Parameter)GlobalParameterCollection.GetParameter(Reference);
					if (param != null)
						return param.value;
				}
				return value;
			}
			set
			{
				this.value = value;
				if (!IsConstant)
				{
					Vector3Parameter param = (Vector3Parameter)stateMachine.GetPrameter(Reference);
					if (param == null)
						param = (Vector3Parameter)GlobalParameterCollection.GetParameter(Reference);
					if (param != null)
						param.value = value;
				}
			}
		}
	}
}
