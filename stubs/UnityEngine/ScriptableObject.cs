// Stand-in for the Unity engine: ScriptableObject, a data asset made by CreateInstance or loaded through Resources; and TextAsset, text from Resources.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		// With the serializer's defaults, before Awake and OnEnable.
		internal static ScriptableObject CreateSilent(Type type)
		{
			ScriptableObject so = (ScriptableObject)Serialization.New(type);
			Serialization.ApplyDefaults(so);
			return so;
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateSilent(type);
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	// Text from a .txt or .json file under Resources.
	public class TextAsset : Object
	{
		public TextAsset()
		{
			text = "";
		}

		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }

		public override string ToString()
		{
			return text;
		}
	}
}
