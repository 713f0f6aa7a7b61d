using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Reflection helpers.
/// </summary>
public static class TypeExtension
{
	/// <summary>
	/// True when instances of the type can be serialized (marked [Serializable]).
	/// </summary>
	public static bool IsSerializable(Type type)
	{
		return type.IsSerializable;
	}

	/// <summary>
	/// The fields of the type, its base types included, whose type is fieldType or derives from it.
	/// </summary>
	public static FieldInfo[] GetFields(this Type type, Type fieldType, BindingFlags flags)
	{
		var result = new List<FieldInfo>();
		for (var t = type; t != null; t = t.BaseType)
		{
			foreach (var field in t.GetFields(flags | BindingFlags.DeclaredOnly))
			{
				if (fieldType.IsAssignableFrom(field.FieldType))
					result.Add(field);
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// A delegate of type T bound to the getter of the named property of target.
	/// </summary>
	public static T CreatePropertyGetterDelegate<T>(this object target, string property) where T : class
	{
		var info = target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return Delegate.CreateDelegate(typeof(T), target, info.GetGetMethod(true)) as T;
	}

	/// <summary>
	/// A delegate of type T bound to the setter of the named property of target.
	/// </summary>
	public static T CreatePropertySetterDelegate<T>(this object target, string property) where T : class
	{
		var info = target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return Delegate.CreateDelegate(typeof(T), target, info.GetSetMethod(true)) as T;
	}
}
