using System;
using System.Reflection;
using UnityEngine;

namespace StateMachine {
	[Serializable]
	public class StringParameter : NamedParameter {
	
		[SerializeField]
		private string value;
		
		private Func<string> getterDelegate;
		private Action<string> setterDelegate;
		
		private NamedParameter param;
		
		public string Value {
			get {
				
				if (!IsConstant) {
					
					if (param == null) {
						param = stateMachine.GetPrameter(Reference);
						if (param == null)
							param = GlobalParameterCollection.GetParameter (Reference);
					}
					
					if (param != null) {
				
						PropertyInfo prop = param.GetType().GetProperty("Value");
				
						#if UNITY_IPHONE || UNITY_DASHBOARD_WIDGET || UNITY_WP8 || UNITY_WII
						return (string)prop.GetValue(param, null);
						#else
					
						if (getterDelegate == null) {
							getterDelegate = TypeExtension.CreatePropertyGetterDelegate<Func<string>>(param, "Value");
						}
					
						return getterDelegate();
					
						#endif
					}
				}
				return this.value;
			}
			set {
				this.value = value;
			
				if (!IsConstant) {
					
					if (param == null) {
						param = stateMachine.GetPrameter(Reference);
						if (param == null)
							param = GlobalParameterCollection.GetParameter (Reference);
					}
					
					if (param != null) {
				
						PropertyInfo prop = param.GetType().GetProperty("Value");
				
						#if UNITY_IPHONE || UNITY_DASHBOARD_WIDGET || UNITY_WP8 || UNITY_WII
						prop.SetValue(param, value, null);
						#else
					
						if (setterDelegate == null) {
							setterDelegate = TypeExtension.CreatePropertySetterDelegate<Action<string>>(param, "Value");
						}
					
						setterDelegate(value);
					
						#endif
					}
				}
			}
		}

		public static implicit operator string(StringParameter value) {
			return value.Value;
		}
	
	}

}
