// Stand-in for the Unity engine: Object.Instantiate's copy of a GameObject hierarchy (or a ScriptableObject) with the serialized fields of its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const int MaxDepth = 7;

		// A GameObject or component copies its whole GameObject hierarchy; references to objects inside the copied
		// hierarchy point to their copies, others stay. The copy wakes (Awake, OnEnable) once it is complete.
		internal static Object Clone(Object original)
		{
			if (!Object.IsAlive(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component component = original as Component;
			GameObject go = (object)component != null ? component.gameObject : original as GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			if ((object)go == null) {
				Object copy = (Object)Serialization.New(original.GetType());
				copy.name = original.name + "(Clone)";
				map[original] = copy;
				CopyFields(original, copy, map);
				if (copy is ScriptableObject) {
					Messages.Send(copy, "Awake");
					Messages.Send(copy, "OnEnable");
				}
				return copy;
			}

			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(go, null, map, pairs);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in pairs) {
				CopyFields(pair.Key, pair.Value, map);
				// Besides what CopyFields carries, built-in components get only these few
				// properties here, whereas Unity's Instantiate copies a built-in component's whole
				// serialized state.
				if (pair.Key is Behaviour) {
					((Behaviour)pair.Value).enabled = ((Behaviour)pair.Key).enabled;
				} else if (pair.Key is Collider) {
					((Collider)pair.Value).enabled = ((Collider)pair.Key).enabled;
					((Collider)pair.Value).isTrigger = ((Collider)pair.Key).isTrigger;
				} else if (pair.Key is Renderer) {
					((Renderer)pair.Value).enabled = ((Renderer)pair.Key).enabled;
					((Renderer)pair.Value).sharedMaterial = ((Renderer)pair.Key).sharedMaterial;
				} else if (pair.Key is Rigidbody) {
					Rigidbody body = (Rigidbody)pair.Key;
					((Rigidbody)pair.Value).isKinematic = body.isKinematic;
					((Rigidbody)pair.Value).useGravity = body.useGravity;
					((Rigidbody)pair.Value).mass = body.mass;
				}
			}
			root.SetActive(go.activeSelf);
			return (object)component != null ? map[component] : root;
		}

		// The copies are made inactive, so nothing wakes before the fields are copied.
		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.SetActive(false);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.hideFlags = source.hideFlags;
			map[source] = copy;

			Transform from = source.transform;
			Transform to = copy.transform;
			map[from] = to;
			if ((object)parent != null) {
				to.SetParent(parent, false);
			}
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;

			foreach (Component c in source.m_Components.ToArray()) {
				if (!Object.IsAlive(c) || c is Transform) {
					continue;
				}
				// A component added for another's RequireComponent is taken as the copy of its original.
				Component made = null;
				foreach (Component existing in copy.m_Components) {
					if (existing.GetType() == c.GetType() && !map.ContainsValue(existing)) {
						made = existing;
						break;
					}
				}
				if ((object)made == null) {
					made = copy.AddComponent(c.GetType());
				}
				map[c] = made;
				pairs.Add(new KeyValuePair<Component, Component>(c, made));
			}

			foreach (Transform child in from.m_Children.ToArray()) {
				if (Object.IsAlive(child)) {
					CopyTree(child.gameObject, to, map, pairs);
				}
			}
			if (source.activeSelf && (object)parent != null) {
				copy.SetActive(true);
			}
			return copy;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Serialization.Fields(from.GetType())) {
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
			}
		}

		private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) {
				return null;
			}
			Object engineObject = value as Object;
			if ((object)engineObject != null) {
				Object mapped;
				return map.TryGetValue(engineObject, out mapped) ? mapped : engineObject;
			}
			if (type.IsArray) {
				Array source = (Array)value;
				Type element = type.GetElementType();
				Array copy = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++) {
					copy.SetValue(CopyValue(source.GetValue(i), element, map, depth), i);
				}
				return copy;
			}
			if (Serialization.IsList(type)) {
				Type element = type.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					copy.Add(CopyValue(item, element, map, depth));
				}
				return copy;
			}
			if (Serialization.IsCustom(value.GetType()) && !value.GetType().IsValueType) {
				if (depth >= MaxDepth) {
					return null;
				}
				object copy = Serialization.New(value.GetType());
				foreach (FieldInfo f in Serialization.Fields(value.GetType())) {
					f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
				}
				return copy;
			}
			return value;
		}
	}
}
