using System;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// Same rules as BoolParameter: a reference is looked up in the state machine, then in the
	/// global collection, on every read and write.
	/// </summary>
	[Serializable]
	public class FloatParameter : NamedParameter
	{
		[SerializeField]
		private float value;

		public float Value
		{
			get
			{
				if (!IsConstant)
				{
					FloatParameter param = (FloatParameter)stateMachine.GetPrameter(Reference);
					if (param == null)
						param = (FloatParameter)GlobalParameterCollection.GetParameter(Reference);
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
					FloatParameter param = (FloatParameter)stateMachine.GetPrameter(Reference);
					if (param == null)
						param = (FloatParameter)GlobalParameterCollection.GetParameter(Reference);
					if (param != null)
						param.value = value;
				}
			}
		}

		public static implicit operator float(FloatParameter value) { return value.Value; }
	}
}
