using System;

public static class ObjectExtension
{
	/// <summary>
	/// Deep-copies through a CustomSerializer string round trip; the serializable check runs first,
	/// so even a null source throws for such types.
	/// </summary>
	public static T Clone<T>(this T source)
	{
		if (!TypeExtension.IsSerializable(typeof(T)))
		{
			throw new ArgumentException("The type must be serializable.", "source");
		}
		if (Object.ReferenceEquals(source, null))
		{
			return default(T);
		}

		string serialized = CustomSerializer.SerializeToString(source);
		return CustomSerializer.DeserializeFromString<T>(serialized);
	}
}
