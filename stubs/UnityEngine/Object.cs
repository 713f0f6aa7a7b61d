// Stand-in for the Unity engine: Object, the base of every engine object (null once destroyed, found by type, destroyed at the end of the frame).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextId;

		private readonly int m_InstanceID;
		private string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyPending;

		public Object()
		{
			m_InstanceID = Interlocked.Increment(ref s_NextId);
			Engine.Register(this);
		}

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		internal static bool IsAlive(Object o)
		{
			return (object)o != null && !o.m_Destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return IsAlive(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = !IsAlive(x);
			bool yNull = !IsAlive(y);
			if (xNull || yNull) {
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			if (other == null) {
				return !IsAlive(this);
			}
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		// Takes effect at the end of the current frame (or of the next one when called between frames).
		public static void Destroy(Object obj)
		{
			if (!IsAlive(obj) || obj.m_DestroyPending) {
				return;
			}
			obj.m_DestroyPending = true;
			Engine.s_PendingDestroy.Add(obj);
		}

		// A copy of the object: a GameObject (or a component's GameObject) with its hierarchy, or a ScriptableObject.
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj, true);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			Engine.DestroyNow(obj, true);
		}

		// Keeps the object's whole root hierarchy across non-additive scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if ((object)c != null) {
				go = c.gameObject;
			}
			if (!IsAlive(go)) {
				return;
			}
			if (go.transform.parent != null) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// Components on active objects, active GameObjects, and any other live object (assets) of the type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Object o in Engine.Snapshot()) {
				if (!IsAlive(o) || !type.IsInstanceOfType(o)) {
					continue;
				}
				Component c = o as Component;
				GameObject go = (object)c != null ? c.gameObject : o as GameObject;
				if ((object)go != null && !go.activeInHierarchy) {
					continue;
				}
				found.Add(o);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++) {
				result[i] = (T)found[i];
			}
			return result;
		}
	}
}
