// Stand-in for the Unity engine: Resources, assets read from JSON (or text) files in the game's output folder Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		private static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// Each path is read once. A missing file, or an asset of another type than asked, gives null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) {
				return null;
			}
			Object o;
			if (!s_Cache.TryGetValue(path, out o) || !Object.IsAlive(o)) {
				o = Read(path, systemTypeInstance);
			}
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			string dir = Path.Combine(Folder, path);
			if (Directory.Exists(dir)) {
				SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
				foreach (string file in Directory.GetFiles(dir)) {
					string ext = Path.GetExtension(file);
					if (ext == ".json" || ext == ".txt") {
						names.Add(Path.GetFileNameWithoutExtension(file));
					}
				}
				foreach (string name in names) {
					T t = Load<T>(path.Length == 0 ? name : path.TrimEnd('/') + "/" + name);
					if (t != null) {
						found.Add(t);
					}
				}
			}
			return found.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Completes at once and frees nothing, since the cache stays full; Unity really
			// unloads unused assets.
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		internal static void Reset()
		{
			s_Cache.Clear();
		}

		private static Object Read(string path, Type requested)
		{
			string json = Path.Combine(Folder, path + ".json");
			string txt = Path.Combine(Folder, path + ".txt");
			string name = Path.GetFileName(path);
			if (!File.Exists(json)) {
				if (!File.Exists(txt)) {
					return null;
				}
				return Keep(path, new TextAsset(File.ReadAllText(txt)) { name = name });
			}
			string text = File.ReadAllText(json);
			if (requested == typeof(TextAsset)) {
				return Keep(path, new TextAsset(text) { name = name });
			}
			using (JsonDocument doc = JsonUtility.Parse(text)) {
				JsonElement root = doc.RootElement;
				Type type = requested;
				JsonElement typeName;
				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out typeName)) {
					type = FindType(typeName.GetString());
					if (type == null) {
						Debug.LogError("Resources.Load: unknown type " + typeName.GetString() + " in " + path);
						return null;
					}
				}
				if (type == typeof(TextAsset) || type == typeof(Object) || type.IsAbstract) {
					return Keep(path, new TextAsset(text) { name = name });
				}
				// Prefabs cannot be loaded: a GameObject or component asset logs an error and
				// gives null, where Unity returns the prefab.
				if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) {
					Debug.LogError("Resources.Load: " + path + " cannot hold a " + type.Name);
					return null;
				}
				if (typeof(ScriptableObject).IsAssignableFrom(type)) {
					ScriptableObject so = ScriptableObject.CreateSilent(type);
					so.name = name;
					Keep(path, so);
					JsonUtility.Fill(so, root);
					Messages.Send(so, "Awake");
					Messages.Send(so, "OnEnable");
					return so;
				}
				Object o = (Object)Serialization.New(type);
				o.name = name;
				Keep(path, o);
				JsonUtility.Fill(o, root);
				return o;
			}
		}

		private static Object Keep(string path, Object o)
		{
			s_Cache[path] = o;
			return o;
		}

		// A full type name, searched in every loaded assembly.
		internal static Type FindType(string fullName)
		{
			Type t;
			lock (s_Types) {
				if (s_Types.TryGetValue(fullName, out t)) {
					return t;
				}
			}
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				t = a.GetType(fullName);
				if (t != null) {
					break;
				}
			}
			if (t != null) {
				lock (s_Types) {
					s_Types[fullName] = t;
				}
			}
			return t;
		}
	}
}
