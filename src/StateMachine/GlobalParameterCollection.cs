/*
 * Lazily loads one ScriptableObject from Resources and caches it in a static field. It looks up
 * parameters by name, returns the whole list, or returns names filtered by exact runtime type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace StateMachine {
	[Serializable]
	public class GlobalParameterCollection :ScriptableObject {
		
		public List<NamedParameter> parameters;
		private static GlobalParameterCollection collection;
		
		public static GlobalParameterCollection GetCollection() {
			if (collection == null) {
				// If the asset is missing, Resources.Load yields null and the cache stays null, so
				// every later call tries to load again.
				collection = Resources.Load<GlobalParameterCollection> ("GlobalParameterCollection");
			}
			return collection;
		}
		
		public static NamedParameter GetParameter (string name) {
			GlobalParameterCollection collection = GetCollection();
			if (collection == null)
				return null;

			foreach (NamedParameter parameter in collection.parameters) {
				// When names are duplicated, the first matching parameter in list order wins.
				if (parameter.Name == name)
					return parameter;
			}
			return null;
		}	
		
		public static List<NamedParameter> GetParamters () {
			GlobalParameterCollection collection = GetCollection();
			// A missing asset gives a new empty list. Otherwise the asset's own list is returned,
			// not a copy.
			if (collection == null)
				return new List<NamedParameter>();

			return collection.parameters;
		}
		
		public static List<string> GetParamterNames (params Type[] types) {
			GlobalParameterCollection collection = GetCollection();
			List<string> result = new List<string>();
			if (collection == null)
				return result;
			
			foreach (NamedParameter parameter in collection.parameters) {
				if (types.Length == 0) {
					result.Add (parameter.Name);
				} else {
					foreach (Type type in types) {
						// The type must match exactly, so subclasses of a listed type are not
						// included. Passing no types returns every name.
						if (parameter.GetType() == type)
							result.Add (parameter.Name);
					}
				}
			}
			return result;
		}

	}

}
