// Stand-in for the Unity engine: the serializer's field rules (which fields it keeps, empty defaults for behaviours).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static bool InEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        // Serialized fields of a game type (public or [SerializeField], not [NonSerialized], of a type the serializer keeps),
        // base classes included, down to the engine's own classes.
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !(InEngine(t) && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                list.AddRange(DeclaredFields(t));
            return cache[type] = list.ToArray();
        }

        internal static IEnumerable<FieldInfo> DeclaredFields(Type t) => t.GetFields(Declared).Where(IsSerialized);

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, true);

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsGenericTypeDefinition || (t.Namespace ?? "").StartsWith("System")) return false;
            return InEngine(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static object Empty(Type t) => t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);

        // What the engine's serializer leaves in a new object: null [Serializable] objects, lists and arrays become empty
        // (and, for behaviours and their nested objects, null strings "").
        internal static void FillEmpty(object target, int depth = 0, bool strings = false)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (strings && t == typeof(string) && f.GetValue(target) == null) f.SetValue(target, "");
                if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) continue;
                if (f.GetValue(target) != null) continue;
                object value = Empty(t);
                f.SetValue(target, value);
                if (!t.IsArray && !IsList(t)) FillEmpty(value, depth + 1, strings);
            }
        }
    }
}
