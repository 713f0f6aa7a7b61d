using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameStart
{
	/// <summary>
	/// What the scene builders share: new objects, the data of a component from a JSON file under
	/// Resources, and the one generic helper that fills the null serialized references of the
	/// built objects (a child object named after the field, or the scene's own object where the
	/// type is a singleton).
	/// </summary>
	public static class SceneKit
	{
		public const int UILayer = 5;

		// Components of the UI library and touch library stand-ins: their own fields are not wired.
		private static readonly HashSet<string> libraryTypes = new HashSet<string> {
			"UIWidget", "UISprite", "UILabel", "UITexture", "UI2DSprite", "UIPanel", "UIRoot", "UICamera", "UIGrid",
			"UITable", "UIScrollView", "UICenterOnChild", "UIWrapContent", "UIDragDropItem", "UIEventListener",
			"SpringPosition", "UIAtlas"
		};

		// Types of which the builder put exactly one into the scene; fields of these types point at it.
		private static readonly Dictionary<Type, Component> sceneObjects = new Dictionary<Type, Component>();

		public static void Clear()
		{
			sceneObjects.Clear();
			roots.Clear();
		}

		// The roots the builders made, so paths reach inactive objects too.
		private static readonly List<GameObject> roots = new List<GameObject>();

		public static GameObject Root(string name)
		{
			GameObject go = new GameObject(name);
			roots.Add(go);
			return go;
		}

		/// <summary>
		/// The live roots: those the builders made and every other active one.
		/// </summary>
		public static List<GameObject> Roots()
		{
			roots.RemoveAll(r => r == null);
			List<GameObject> all = new List<GameObject>(roots);
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
			{
				if (go.transform.parent == null && !all.Contains(go))
				{
					all.Add(go);
				}
			}
			return all;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.layer = parent.layer;
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			return go;
		}

		public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
		{
			GameObject go = Child(parent, name);
			go.transform.localPosition = localPosition;
			return go;
		}

		/// <summary>
		/// The component's field values from Resources/Scene/NAME.json (JsonUtility.FromJsonOverwrite;
		/// asset fields take Resources paths).
		/// </summary>
		public static T Data<T>(T component, string name, bool required = true) where T : Object
		{
			TextAsset text = Resources.Load<TextAsset>("Scene/" + name);
			if (text == null)
			{
				if (required)
				{
					Debug.LogError("Start: no scene data Resources/Scene/" + name);
				}
				return component;
			}
			JsonUtility.FromJsonOverwrite(text.text, component);
			return component;
		}

		/// <summary>
		/// Objects by hierarchy path from Resources/Scene/NAME.json: each path's object (made
		/// under its parent when missing) gets the component named by "$type" when it has none of
		/// that type, and the rest of the entry is written into each of its game components and widgets.
		/// </summary>
		public static void Objects(string name)
		{
			TextAsset text = Resources.Load<TextAsset>("Scene/" + name);
			using (JsonDocument doc = JsonDocument.Parse(text.text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
				{
					GameObject go = Find(entry.Name);
					if (!go)
					{
						int slash = entry.Name.LastIndexOf('/');
						GameObject parent = slash > 0 ? Find(entry.Name.Substring(0, slash)) : null;
						if (!parent)
						{
							Debug.LogError("Start: no object for " + entry.Name);
							continue;
						}
						go = Child(parent, entry.Name.Substring(slash + 1));
					}
					JsonElement typeName;
					if (entry.Value.TryGetProperty("$type", out typeName))
					{
						Type type = typeof(MenuManager).Assembly.GetType(typeName.GetString());
						if (type == null)
						{
							Debug.LogError("Start: unknown type " + typeName.GetString() + " for " + entry.Name);
						}
						else if (!go.GetComponent(type))
						{
							go.AddComponent(type);
						}
					}
					foreach (Component c in go.GetComponents<Component>())
					{
						if (IsGameType(c.GetType()) || c is UIWidget)
						{
							JsonUtility.FromJsonOverwrite(entry.Value.GetRawText(), c);
						}
					}
				}
			}
		}

		/// <summary>
		/// A scene fact of one object (its id, its place in the world), given as JSON.
		/// </summary>
		public static T Set<T>(T component, string json) where T : Object
		{
			JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), component);
			return component;
		}

		/// <summary>
		/// The one object of its type in the scene: fields of this type point at it.
		/// </summary>
		public static T Single<T>(T component) where T : Component
		{
			sceneObjects[component.GetType()] = component;
			return component;
		}

		/// <summary>
		/// Gives every null serialized reference field (a component or GameObject type) of every
		/// component below the roots a child object of that type named after the field, or the
		/// scene's object where the type is a singleton. New children are wired in turn.
		/// </summary>
		public static void Wire(params GameObject[] roots)
		{
			foreach (GameObject root in roots)
			{
				foreach (Component c in root.GetComponentsInChildren<Component>(true))
				{
					Wire(c, 0);
				}
			}
		}

		private static void Wire(Component c, int depth)
		{
			Type type = c.GetType();
			if (!IsGameType(type))
			{
				return;
			}
			GameObject parent = c.gameObject;
			List<FieldInfo> fields = SerializedFields(type);
			// A dialog's visible part comes first, so the rest of its widgets go below it.
			fields.Sort((a, b) => (b.Name == "root" ? 1 : 0) - (a.Name == "root" ? 1 : 0));
			foreach (FieldInfo f in fields)
			{
				Type ft = f.FieldType;
				bool isGameObject = ft == typeof(GameObject);
				if (!isGameObject && !typeof(Component).IsAssignableFrom(ft))
				{
					continue;
				}
				Object current = f.GetValue(c) as Object;
				if (current != null)
				{
					continue;
				}
				Component existing = Existing(ft);
				if (existing != null)
				{
					f.SetValue(c, existing);
					continue;
				}
				Type made = isGameObject ? ft : Concrete(ft);
				if (IsSingleton(ft) || made == null)
				{
					continue;
				}
				// An object the scene data already made under this name, at any depth, is taken as it is.
				Transform named = FindBelow(parent.transform, f.Name);
				GameObject child = named ? named.gameObject : Child(parent, f.Name);
				object value;
				if (isGameObject)
				{
					value = child;
					// An effect (a field named ...Effect or ...FX) is a particle system.
					if ((f.Name.EndsWith("Effect") || f.Name.EndsWith("FX")) && !child.GetComponent<ParticleSystem>())
					{
						child.AddComponent<ParticleSystem>();
					}
				}
				else if (ft == typeof(Transform))
				{
					value = child.transform;
				}
				else
				{
					value = child.GetComponent(ft) ?? child.AddComponent(made);
				}
				f.SetValue(c, value);
				if (f.Name == "root" && ft == typeof(Transform))
				{
					parent = child;
				}
				if (depth < 3)
				{
					foreach (Component added in child.GetComponents<Component>())
					{
						Wire(added, depth + 1);
					}
				}
			}
		}

		/// <summary>
		/// The type that stands for an abstract one in the scene (a transition is a move).
		/// </summary>
		public static readonly Dictionary<Type, Type> StandsFor = new Dictionary<Type, Type>();

		// The type a new child gets for a field of type t: t itself, or for an abstract type the
		// one standing for it, else its only concrete game subclass; null when there is none.
		private static Type Concrete(Type t)
		{
			if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
			{
				return null;
			}
			if (!t.IsAbstract)
			{
				return t;
			}
			Type stand;
			if (StandsFor.TryGetValue(t, out stand))
			{
				return stand;
			}
			Type found = null;
			foreach (Type candidate in t.Assembly.GetTypes())
			{
				if (!candidate.IsAbstract && !candidate.ContainsGenericParameters && t.IsAssignableFrom(candidate))
				{
					if (found != null)
					{
						return null;
					}
					found = candidate;
				}
			}
			return found;
		}

		private static Component Existing(Type t)
		{
			Component c;
			if (sceneObjects.TryGetValue(t, out c) && c != null)
			{
				return c;
			}
			if (IsSingleton(t))
			{
				foreach (Object o in Object.FindObjectsOfType(t))
				{
					return (Component)o;
				}
			}
			return null;
		}

		private static bool IsSingleton(Type t)
		{
			for (Type b = t; b != null; b = b.BaseType)
			{
				if (b.IsGenericType)
				{
					Type g = b.GetGenericTypeDefinition();
					if (g == typeof(MonoBehaviourSingleton<>) || g == typeof(WeakMonoBehaviourSingleton<>) || g == typeof(UIMenuSingleton<>))
					{
						return true;
					}
				}
			}
			return false;
		}

		private static bool IsGameType(Type t)
		{
			return t.Assembly == typeof(MenuManager).Assembly && !libraryTypes.Contains(t.Name) && !t.Name.StartsWith("TK");
		}

		/// <summary>
		/// Fields the engine serializes: public or [SerializeField], not static or [NonSerialized],
		/// of the type and its game base classes.
		/// </summary>
		public static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && IsGameType(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					fields.Add(f);
				}
			}
			return fields;
		}

		public static FieldInfo Field(Type type, string name)
		{
			foreach (FieldInfo f in SerializedFields(type))
			{
				if (f.Name == name)
				{
					return f;
				}
			}
			return null;
		}

		/// <summary>
		/// An array field filled with count new children named NAME0, NAME1...
		/// </summary>
		public static T[] Array<T>(Component c, string field, int count) where T : Component
		{
			FieldInfo f = Field(c.GetType(), field);
			T[] items = new T[count];
			for (int i = 0; i < count; i++)
			{
				GameObject child = Child(c.gameObject, field + i);
				items[i] = typeof(T) == typeof(Transform) ? (T)(Component)child.transform : child.AddComponent<T>();
			}
			f.SetValue(c, items);
			return items;
		}

		public static GameObject[] Objects(Component c, string field, int count)
		{
			FieldInfo f = Field(c.GetType(), field);
			GameObject[] items = new GameObject[count];
			for (int i = 0; i < count; i++)
			{
				items[i] = Child(c.gameObject, field + i);
			}
			f.SetValue(c, items);
			return items;
		}

		/// <summary>
		/// The hierarchy path of an object: its names from the root down, joined by '/'.
		/// </summary>
		public static string PathOf(Transform t)
		{
			string path = NameOf(t);
			for (Transform p = t.parent; p != null; p = p.parent)
			{
				path = NameOf(p) + "/" + path;
			}
			return path;
		}

		// The name, with "#2", "#3"... for the second, third... child of that name (two cats).
		private static string NameOf(Transform t)
		{
			if (t.parent == null)
			{
				return t.name;
			}
			int same = 0;
			for (int i = 0; i < t.parent.childCount; i++)
			{
				Transform c = t.parent.GetChild(i);
				if (c.name == t.name)
				{
					same++;
				}
				if (c == t)
				{
					break;
				}
			}
			return same > 1 ? t.name + "#" + same : t.name;
		}

		/// <summary>
		/// The live object at a hierarchy path, inactive ones included.
		/// </summary>
		public static GameObject Find(string path)
		{
			string[] names = path.Split('/');
			foreach (GameObject go in Roots())
			{
				if (go.transform.parent == null && go.name == names[0])
				{
					Transform t = go.transform;
					for (int i = 1; i < names.Length && t != null; i++)
					{
						t = FindChild(t, names[i]);
					}
					if (t != null)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		// The first object of that name below t, its direct children first.
		private static Transform FindBelow(Transform t, string name)
		{
			Transform found = FindChild(t, name);
			if (found)
			{
				return found;
			}
			foreach (Transform c in t.GetComponentsInChildren<Transform>(true))
			{
				if (c != t && c.name == name)
				{
					return c;
				}
			}
			return null;
		}

		private static Transform FindChild(Transform t, string name)
		{
			int wanted = 1;
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out wanted))
			{
				name = name.Substring(0, hash);
			}
			else
			{
				wanted = 1;
			}
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				if (c.name == name && --wanted == 0)
				{
					return c;
				}
			}
			return null;
		}
	}
}
