// Stand-in for the Unity engine: the serializer's rules (which fields are serialized) and the defaults it gives new objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private const int MaxDepth = 7;

		private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

		internal static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		// A [Serializable] class or struct of the game (not an engine object, not a system type, not generic).
		internal static bool IsCustom(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType
				&& !t.IsPrimitive && !t.IsEnum && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& !IsEngineType(t) && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// Engine values the serializer stores: Vector3, Color, Rect, LayerMask, AnimationCurve, Gradient...
		private static bool IsEngineValue(Type t)
		{
			return IsEngineType(t) && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.IsEnum
				&& (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null);
		}

		private static bool CanSerializeElement(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineValue(t) || IsCustom(t);
		}

		internal static bool CanSerialize(Type t)
		{
			if (t.IsArray) {
				Type e = t.GetElementType();
				return t.GetArrayRank() == 1 && !e.IsArray && !IsList(e) && CanSerializeElement(e);
			}
			if (IsList(t)) {
				Type e = t.GetGenericArguments()[0];
				return !e.IsArray && !IsList(e) && CanSerializeElement(e);
			}
			return CanSerializeElement(t);
		}

		// The serialized fields of a game type, most derived class first: public ones not [NonSerialized] and
		// [SerializeField] ones at any access level, of a type the serializer can store. Engine classes have none.
		internal static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			lock (s_Fields) {
				if (s_Fields.TryGetValue(type, out list)) {
					return list;
				}
			}
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Declared)) {
					if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) {
						continue;
					}
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType)) {
						list.Add(f);
					}
				}
			}
			lock (s_Fields) {
				s_Fields[type] = list;
			}
			return list;
		}

		// A new instance as the serializer makes it: through the parameterless constructor, else the shortest one
		// with default arguments.
		internal static object New(Type t)
		{
			if (t.IsValueType) {
				return Activator.CreateInstance(t);
			}
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null) {
				return ctor.Invoke(null);
			}
			ConstructorInfo best = null;
			foreach (ConstructorInfo c in t.GetConstructors()) {
				if (best == null || c.GetParameters().Length < best.GetParameters().Length) {
					best = c;
				}
			}
			if (best == null) {
				return RuntimeHelpers.GetUninitializedObject(t);
			}
			ParameterInfo[] ps = best.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) {
				args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
			}
			return best.Invoke(args);
		}

		// Null serialized fields get "", an empty array or list, or a new [Serializable] object (filled the same way).
		internal static void ApplyDefaults(object obj)
		{
			Fill(obj, 0);
		}

		private static void Fill(object obj, int depth)
		{
			if (obj == null || depth > MaxDepth) {
				return;
			}
			foreach (FieldInfo f in Fields(obj.GetType())) {
				Type t = f.FieldType;
				object v = f.GetValue(obj);
				if (t == typeof(string)) {
					if (v == null) {
						f.SetValue(obj, "");
					}
				} else if (t.IsArray) {
					if (v == null) {
						f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
					}
				} else if (IsList(t)) {
					if (v == null) {
						f.SetValue(obj, Activator.CreateInstance(t));
					}
				} else if (IsCustom(t)) {
					if (v == null) {
						if (depth >= MaxDepth) {
							continue;
						}
						v = New(t);
					}
					Fill(v, depth + 1);
					f.SetValue(obj, v);
				} else if (v == null && !t.IsValueType && IsEngineValue(t)) {
					f.SetValue(obj, New(t));
				}
			}
		}
	}
}
