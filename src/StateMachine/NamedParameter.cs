using System;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// A named, serialized value slot of a state machine. A graph's own parameters are constant
	/// (they hold their value); a parameter of an action or condition that names a Reference reads
	/// and writes the graph parameter (or global parameter) of that name instead of its own value.
	/// </summary>
	[Serializable]
	public class NamedParameter : ScriptableObject
	{
		[SerializeField]
		private string parameterName;

		[SerializeField]
		private string reference;

		/// <summary>
		/// Set when the owning graph is bound to its GameObject.
		/// </summary>
		[NonSerialized]
		public StateMachine stateMachine;

		public string Name
		{
			get { return parameterName; }
		}

		public string Reference
		{
			get { return reference; }
		}

		public bool IsConstant
		{
			get { return string.IsNullOrEmpty(reference); }
		}
	}
}
