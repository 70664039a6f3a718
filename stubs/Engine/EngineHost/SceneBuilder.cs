// Stand-in for the engine's scene files: builds one scene's objects for the scene table.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace EngineHost
{
    public class SceneBuilder
    {
        internal SceneBuilder() { }

        // "Root/Child/Leaf": missing objects are created; the last one gets the components.
        public GameObject Add(string path, params Type[] components)
        {
            string[] parts = path.Split('/');
            Transform t = EngineLoop.targetScene.roots.FirstOrDefault(r => !r.destroyed && r.name == parts[0]);
            if (t == null) t = EngineLoop.NewSceneObject(parts[0], null).transform;
            if (parts.Length > 1) t = t.FindHonest(string.Join("/", parts.Skip(1)), true);
            foreach (Type c in components) EngineLoop.AddComponent(t.gameObject, c, false);
            return t.gameObject;
        }

        // Assigns a serialized reference field (a GameObject given for a component field means its component).
        public void Set(Component owner, string field, UnityEngine.Object value)
        {
            FieldInfo f = null;
            for (Type t = owner.GetType(); t != null && f == null; t = t.BaseType)
                f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) throw new ArgumentException(owner.GetType().Name + " has no field " + field);
            if (value is GameObject go && typeof(Component).IsAssignableFrom(f.FieldType)) value = go.GetComponent(f.FieldType);
            else if (value is Component c && f.FieldType == typeof(GameObject)) value = c.gameObject;
            f.SetValue(owner, value);
        }
    }
}
