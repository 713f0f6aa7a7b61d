using System;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// Same rules as BoolParameter: a reference is looked up in the state machine, then in the
	/// global collection, on every read and write.
	/// </summary>
	[Serializable]
	public class IntParameter : NamedParameter
	{
		[SerializeField]
		private int value;

		public int Value
		{
			get
			{
				if (!IsConstant)
				{
					IntParameter param = (IntParameter)stateMachine.GetPrameter(Reference);
					if (param == null)
						param = (IntParameter)GlobalParameterCollection.GetParameter(Reference);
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
					IntParameter param = (IntParameter)stateMachine.GetPrameter(Reference);
					if (param == null)
						param = (IntParameter)GlobalParameterCollection.GetParameter(Reference);
					if (param != null)
						param.value = value;
				}
			}
		}

		public static implicit operator int(IntParameter value) { return value.Value; }
	}
}
