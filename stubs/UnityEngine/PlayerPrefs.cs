// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath
// (written by Save, on pause and on quit, as on a phone).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		private static bool s_Loaded;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, object> Values
		{
			get
			{
				if (!s_Loaded) {
					Reload();
				}
				return s_Values;
			}
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		// {"int": {...}, "float": {...}, "string": {...}}
		public static void Save()
		{
			Dictionary<string, object> values = Values;
			Directory.CreateDirectory(Application.persistentDataPath);
			using (MemoryStream ms = new MemoryStream()) {
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true })) {
					w.WriteStartObject();
					foreach (string kind in new[] { "int", "float", "string" }) {
						w.WriteStartObject(kind);
						foreach (KeyValuePair<string, object> kv in values) {
							if (kv.Value is int && kind == "int") {
								w.WriteNumber(kv.Key, (int)kv.Value);
							} else if (kv.Value is float && kind == "float") {
								w.WriteNumber(kv.Key, (float)kv.Value);
							} else if (kv.Value is string && kind == "string") {
								w.WriteString(kv.Key, (string)kv.Value);
							}
						}
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				File.WriteAllBytes(FilePath, ms.ToArray());
			}
		}

		// Drops what was not saved and reads the file of the current persistentDataPath.
		internal static void Reload()
		{
			s_Values.Clear();
			s_Loaded = true;
			if (!File.Exists(FilePath)) {
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath, Encoding.UTF8))) {
				JsonElement section;
				if (doc.RootElement.TryGetProperty("int", out section)) {
					foreach (JsonProperty p in section.EnumerateObject()) {
						s_Values[p.Name] = p.Value.GetInt32();
					}
				}
				if (doc.RootElement.TryGetProperty("float", out section)) {
					foreach (JsonProperty p in section.EnumerateObject()) {
						s_Values[p.Name] = p.Value.GetSingle();
					}
				}
				if (doc.RootElement.TryGetProperty("string", out section)) {
					foreach (JsonProperty p in section.EnumerateObject()) {
						s_Values[p.Name] = p.Value.GetString();
					}
				}
			}
		}
	}
}
