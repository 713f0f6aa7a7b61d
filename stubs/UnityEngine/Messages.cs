// Stand-in for the Unity engine: calls script messages (Awake, Update, SendMessage...) by name, at any access level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private static readonly Dictionary<(Type, string, Type, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, Type, bool), MethodInfo>();

		// The method of that name on the most derived class that declares one fitting the argument: with an argument,
		// one parameter taking it (or else no parameter); without one, no parameter.
		internal static MethodInfo Find(Type type, string name, object arg, bool hasArg)
		{
			Type argType = arg == null ? null : arg.GetType();
			var key = (type, name, argType, hasArg);
			MethodInfo found;
			lock (s_Cache) {
				if (s_Cache.TryGetValue(key, out found)) {
					return found;
				}
			}
			for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType) {
				MethodInfo none = null;
				foreach (MethodInfo m in t.GetMethods(Declared)) {
					if (m.Name != name || m.IsGenericMethodDefinition) {
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) {
						none = none ?? m;
					} else if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) {
						found = m;
						break;
					}
				}
				found = found ?? none;
			}
			lock (s_Cache) {
				s_Cache[key] = found;
			}
			return found;
		}

		internal static bool Has(Object target, string name)
		{
			return Find(target.GetType(), name, null, false) != null;
		}

		// Calls the message; an exception is logged and recorded (as the engine does), not thrown.
		// A message written as an IEnumerator runs as a coroutine.
		internal static bool Send(Object target, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = Find(target.GetType(), name, arg, hasArg);
			if (m == null) {
				return false;
			}
			Invoke(target, m, arg);
			return true;
		}

		internal static void Invoke(Object target, MethodInfo m, object arg)
		{
			object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
			try {
				object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				IEnumerator routine = result as IEnumerator;
				MonoBehaviour mb = target as MonoBehaviour;
				if (routine != null && Object.IsAlive(mb) && mb.gameObject.activeInHierarchy) {
					mb.StartCoroutine(routine);
				}
			} catch (Exception e) {
				Engine.Report(e);
			}
		}

		internal static void SendToObject(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			if (Object.IsAlive(go) && go.activeInHierarchy) {
				foreach (Component c in go.m_Components.ToArray()) {
					if (Object.IsAlive(c) && Send(c, name, value, hasArg)) {
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			foreach (GameObject o in all) {
				if (Object.IsAlive(o) && o.activeInHierarchy) {
					foreach (Component c in o.m_Components.ToArray()) {
						if (Object.IsAlive(c) && Send(c, name, value, hasArg)) {
							received = true;
						}
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
			}
		}

		private static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_Children) {
				Collect(child.gameObject, into);
			}
		}
	}
}
