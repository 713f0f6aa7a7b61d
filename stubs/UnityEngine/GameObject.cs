// Stand-in for the Unity engine: GameObject, a named holder of components with active state, tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_DontDestroyOnLoad;
		private bool m_ActiveSelf = true;
		private string m_Tag = "Untagged";
		private Transform m_Transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = (Transform)Create(typeof(Transform));
			m_Components.Add(m_Transform);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) {
				AddComponent(t);
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value ?? "Untagged"; }
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) {
					return false;
				}
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent) {
					if (!t.gameObject.m_ActiveSelf) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) {
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now) {
				Engine.Activate(this);
			} else if (was && !now) {
				Engine.Deactivate(this);
			}
		}

		/// <summary>
		/// Any tag string is accepted here and an unknown one gives an empty array, unlike Unity,
		/// which throws for a tag that is not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (Object o in Engine.Snapshot()) {
				GameObject go = o as GameObject;
				if (IsAlive(go) && go.m_Tag == tag && go.activeInHierarchy) {
					found.Add(go);
				}
			}
			return found.ToArray();
		}

		private Component Create(Type type)
		{
			Component.s_Constructing = this;
			try {
				Component c = (Component)Activator.CreateInstance(type, true);
				c.m_GameObject = this;
				return c;
			} finally {
				Component.s_Constructing = null;
			}
		}

		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed || componentType == null || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType) || componentType == typeof(Transform)) {
				Debug.LogError("AddComponent failed for type " + componentType);
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
					if (t != null && GetComponent(t) == null && !t.IsAbstract) {
						AddComponent(t);
					}
				}
			}
			Component c = Create(componentType);
			m_Components.Add(c);
			Serialization.ApplyDefaults(c);
			if (Engine.s_Building > 0) {
				c.m_Deferred = true;
				Engine.s_Deferred.Add(c);
			} else if (activeInHierarchy) {
				Engine.AwakeAndEnable(c);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Looks-ups: the components on this object, in the order they were added.
		internal void Collect(Type type, List<Component> into)
		{
			foreach (Component c in m_Components) {
				if (IsAlive(c) && type.IsInstanceOfType(c)) {
					into.Add(c);
				}
			}
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> into)
		{
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			Collect(type, into);
			foreach (Transform child in m_Transform.m_Children.ToArray()) {
				child.gameObject.CollectInChildren(type, includeInactive, into);
			}
		}

		private static T[] Cast<T>(List<Component> list)
		{
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++) {
				result[i] = (T)(object)list[i];
			}
			return result;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) {
				if (IsAlive(c) && type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			Collect(type, list);
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<Component> list = new List<Component>();
			Collect(typeof(T), list);
			return Cast<T>(list);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.Count > 0 ? list[0] : null;
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list);
			return Cast<T>(list);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		// Walks up from this object; only active objects are searched.
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent) {
				if (t.gameObject.activeInHierarchy) {
					Component c = t.gameObject.GetComponent(type);
					if ((object)c != null) {
						return c;
					}
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		// The engine's old shortcuts to the first component of each kind.
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// Messages by name to every component of this object (not sent when the object is inactive).
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.SendToObject(this, methodName, value, true, options);
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.SendToObject(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messages.SendToObject(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName)
		{
			Messages.SendToObject(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Messages.Broadcast(this, methodName, parameter, true, options);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Messages.Broadcast(this, methodName, null, false, options);
		}

		public void BroadcastMessage(string methodName)
		{
			Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}
	}
}
