// Stand-in for the Unity engine: JsonUtility, which fills an object's serialized fields from JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		internal static JsonDocument Parse(string json)
		{
			return JsonDocument.Parse(json, s_Options);
		}

		// Fields named in the JSON are set (private [SerializeField] ones and those of base classes too); others keep their value.
		// A field holding an engine asset (not a component or GameObject) takes a Resources path.
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument doc = Parse(json)) {
				Fill(objectToOverwrite, doc.RootElement);
			}
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			object target = Create(type);
			FromJsonOverwrite(json, target);
			return target;
		}

		private static object Create(Type t)
		{
			// Unity's FromJson throws an ArgumentException for a ScriptableObject or MonoBehaviour
			// type and points to FromJsonOverwrite, whereas this stub creates a ScriptableObject
			// and fills it.
			if (typeof(ScriptableObject).IsAssignableFrom(t)) {
				return ScriptableObject.CreateInstance(t);
			}
			object o = Serialization.New(t);
			Serialization.ApplyDefaults(o);
			return o;
		}

		internal static void Fill(object target, JsonElement json)
		{
			if (target == null || json.ValueKind != JsonValueKind.Object) {
				return;
			}
			Type type = target.GetType();
			foreach (JsonProperty p in json.EnumerateObject()) {
				MemberInfo m = Find(type, p.Name);
				FieldInfo f = m as FieldInfo;
				PropertyInfo pi = m as PropertyInfo;
				if (f != null) {
					f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target)));
				} else if (pi != null) {
					pi.SetValue(target, Read(p.Value, pi.PropertyType, pi.CanRead ? pi.GetValue(target) : null));
				}
			}
		}

		// A serialized field of a game type; for an engine value (Vector3, Color, Rect...) a public field or settable property.
		private static MemberInfo Find(Type type, string name)
		{
			if (Serialization.IsEngineType(type)) {
				FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
				if (f != null) {
					return f;
				}
				PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
				return p != null && p.CanWrite && p.GetIndexParameters().Length == 0 ? p : null;
			}
			foreach (FieldInfo f in Serialization.Fields(type)) {
				if (f.Name == name) {
					return f;
				}
			}
			return null;
		}

		private static object Read(JsonElement el, Type t, object existing)
		{
			JsonValueKind kind = el.ValueKind;
			if (kind == JsonValueKind.Null) {
				return t.IsValueType ? existing : null;
			}
			if (t == typeof(string)) {
				return kind == JsonValueKind.String ? el.GetString() : el.GetRawText();
			}
			if (t == typeof(bool)) {
				if (kind == JsonValueKind.String) {
					return bool.Parse(el.GetString());
				}
				return kind == JsonValueKind.True || (kind == JsonValueKind.Number && el.GetDouble() != 0);
			}
			if (t.IsEnum) {
				return kind == JsonValueKind.String ? Enum.Parse(t, el.GetString(), true) : Enum.ToObject(t, el.GetInt64());
			}
			if (t == typeof(char)) {
				string s = kind == JsonValueKind.String ? el.GetString() : el.GetRawText();
				return s.Length > 0 ? s[0] : '\0';
			}
			if (t.IsPrimitive || t == typeof(decimal)) {
				string text = kind == JsonValueKind.String ? el.GetString() : el.GetRawText();
				bool integral = t != typeof(float) && t != typeof(double) && t != typeof(decimal);
				if (integral) {
					long l;
					if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) {
						return Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
					}
					return Convert.ChangeType(Math.Round(double.Parse(text, CultureInfo.InvariantCulture)), t, CultureInfo.InvariantCulture);
				}
				return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray) {
				if (kind != JsonValueKind.Array) {
					return existing;
				}
				Type e = t.GetElementType();
				Array arr = Array.CreateInstance(e, el.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in el.EnumerateArray()) {
					arr.SetValue(Read(item, e, null), i++);
				}
				return arr;
			}
			if (Serialization.IsList(t)) {
				if (kind != JsonValueKind.Array) {
					return existing;
				}
				Type e = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in el.EnumerateArray()) {
					list.Add(Read(item, e, null));
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t)) {
				if (kind == JsonValueKind.String && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) {
					// Unity's JsonUtility does not look up assets by path for object fields,
					// whereas this stub loads the string as a Resources path.
					return Resources.Load(el.GetString(), t);
				}
				// A ScriptableObject written inline (a sub-asset of the file), of the type named in "$type" or the field's.
				if (kind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(t)) {
					Type concrete = t;
					JsonElement typeName;
					// The "$type" key belongs to this stub alone; Unity's JsonUtility reads no
					// type names from JSON.
					if (el.TryGetProperty("$type", out typeName)) {
						concrete = Resources.FindType(typeName.GetString());
						if (concrete == null || !t.IsAssignableFrom(concrete)) {
							Debug.LogError("JsonUtility: unknown type " + typeName.GetString());
							return existing;
						}
					}
					ScriptableObject so = ScriptableObject.CreateSilent(concrete);
					Fill(so, el);
					Messages.Send(so, "Awake");
					Messages.Send(so, "OnEnable");
					return so;
				}
				return existing;
			}
			if (kind == JsonValueKind.Object) {
				object target = existing ?? Create(t);
				Fill(target, el);
				return target;
			}
			return existing;
		}
	}
}
