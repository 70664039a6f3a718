// Stand-in for the Unity engine: sending messages (Awake, Update, OnApplicationFocus ...) to behaviours by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived method of that name and parameter count, private or public.
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters);
            return cache[key] = found;
        }

        internal static bool Send(Object mb, string name) => Call(mb, Find(mb.GetType(), name, 0), null, name);

        internal static bool Send(Object mb, string name, object value)
        {
            MethodInfo m = Find(mb.GetType(), name, 1);
            return m != null ? Call(mb, m, new[] { value }, name) : Send(mb, name);
        }

        static bool Call(Object target, MethodInfo m, object[] args, string name)
        {
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, args);
                // Any message that returns an IEnumerator runs as a coroutine here, while Unity
                // reports an error when Update is written as a coroutine.
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
