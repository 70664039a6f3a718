// Stand-in for the Unity engine's scene files: fills a scene behaviour's unassigned references with scene children
// (or prefab templates), as the missing scene would have them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class SceneFiller
    {
        const int MaxDepth = 4;
        static readonly List<Type> owners = new List<Type>();
        static readonly Dictionary<(Type, string), GameObject> templates = new Dictionary<(Type, string), GameObject>();

        internal static void Fill(MonoBehaviour mb)
        {
            if (owners.Count >= MaxDepth || mb.destroyed) return;
            owners.Add(mb.GetType());
            try
            {
                foreach (FieldInfo f in Serialization.Fields(mb.GetType()))
                {
                    Type t = f.FieldType;
                    if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) continue;
                    if (Object.Alive(f.GetValue(mb) as Object)) continue;
                    Object value = Prefab(mb.GetType(), f);
                    if (value == null && !owners.Any(o => t.IsAssignableFrom(o)) && (t == typeof(GameObject) || !t.IsAbstract))
                    {
                        GameObject child = EngineLoop.NewSceneObject(f.Name, mb.transform);
                        value = t == typeof(GameObject) ? child : (Object)EngineLoop.AddComponent(child, t, true);
                    }
                    if (value != null) f.SetValue(mb, value);
                }
            }
            finally { owners.RemoveAt(owners.Count - 1); }
        }

        // A prefab field gets the inactive template the scene table describes (one per owner type and field).
        static Object Prefab(Type ownerType, FieldInfo f)
        {
            var entry = EngineHost.SceneTable.prefabs.FirstOrDefault(p => p.Key.Item1.IsAssignableFrom(ownerType) && p.Key.Item2 == f.Name);
            if (entry.Key.Item1 == null) return null;
            if (!templates.TryGetValue(entry.Key, out GameObject template) || template == null)
            {
                Type[] components = entry.Value.Length > 0 || f.FieldType == typeof(GameObject) ? entry.Value : new[] { f.FieldType };
                template = templates[entry.Key] = EngineLoop.NewTemplate(f.Name);
                EngineLoop.BuildIn(SceneManager.templateData, () =>
                {
                    foreach (Type t in components) EngineLoop.AddComponent(template, t, true);
                    if (EngineHost.SceneTable.setups.TryGetValue(entry.Key, out Action<GameObject> setup)) setup(template);
                });
            }
            return f.FieldType == typeof(GameObject) ? template : (Object)template.GetComponent(f.FieldType);
        }

        internal static void Clear() { templates.Clear(); owners.Clear(); }
    }
}
