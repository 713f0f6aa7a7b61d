using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Serializes [Serializable] objects to a text (binary data in base64) and reads them back.
/// </summary>
public static class CustomSerializer
{
	public static string SerializeToString(object obj)
	{
		using (var stream = new MemoryStream())
		{
			new BinaryFormatter().Serialize(stream, obj);
			return Convert.ToBase64String(stream.ToArray());
		}
	}

	public static T DeserializeFromString<T>(string text)
	{
		using (var stream = new MemoryStream(Convert.FromBase64String(text)))
		{
			return (T)new BinaryFormatter().Deserialize(stream);
		}
	}
}
