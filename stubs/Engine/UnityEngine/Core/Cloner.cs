// Stand-in for the Unity engine: Instantiate (deep copy of a hierarchy, serialized fields copied, references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> fieldsOf = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            EngineLoop.building++;
            try
            {
                root = CopyTree(source, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
                root.name = source.name + "(Clone)";
                // A clone of a template is always made active here, while Unity keeps the prefab
                // root's own active state.
                if (source.sceneData == SceneManager.templateData) root.activeSelfFlag = true;
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                    // Only world position and rotation are carried over here and local scale stays
                    // as copied, while Unity also keeps the world scale.
                    if (worldStays)
                    {
                        root.transform.position = source.transform.position;
                        root.transform.rotation = source.transform.rotation;
                    }
                }
            }
            finally { EngineLoop.building--; }
            EngineLoop.WakeTree(root);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<object, object> map)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.activeSelfFlag = src.activeSelfFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isSceneObject = src.isSceneObject;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform s = src.transform, d = go.transform;
            d.m_LocalPosition = s.m_LocalPosition;
            d.m_LocalRotation = s.m_LocalRotation;
            d.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform sr && d is RectTransform dr)
            {
                dr.m_AnchorMin = sr.m_AnchorMin; dr.m_AnchorMax = sr.m_AnchorMax; dr.m_Pivot = sr.m_Pivot;
                dr.m_SizeDelta = sr.m_SizeDelta; dr.m_AnchoredPosition = sr.m_AnchoredPosition; dr.m_Z = sr.m_Z;
            }
            if (parent != null)
            {
                EngineLoop.RemoveRoot(go);
                d.m_Parent = parent.transform;
                parent.transform.m_Children.Add(d);
                go.sceneData = parent.sceneData;
            }
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Serialization.New(c.GetType());
                copy.m_GameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                if (copy is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
            }
            foreach (Transform child in s.m_Children.ToArray())
                if (!child.destroyed) CopyTree(child.gameObject, go, map);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Serialization.New(original.GetType());
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
                CopyFields(original, copy, map, 0);
                ((ScriptableObject)copy).Created();
            }
            else copy = original.CloneShallow();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // The engine's own classes keep all their state (not their listeners); game classes their serialized fields.
        static FieldInfo[] FieldsOf(Type type)
        {
            if (fieldsOf.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (Serialization.InEngine(t))
                    list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
                else list.AddRange(Serialization.DeclaredFields(t));
            }
            return fieldsOf[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
            {
                object v = Copy(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate) return Skip;
            if (map.TryGetValue(v, out object done)) return done;
            if (depth > 8) return Skip;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                var copy = Array.CreateInstance(et, a.Length);
                map[v] = copy;
                if (!typeof(Delegate).IsAssignableFrom(et))
                    for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, depth + 1); copy.SetValue(e == Skip ? null : e, i); }
                return copy;
            }
            if (Serialization.IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
                    foreach (object e in (IList)v) { object c = Copy(e, map, depth + 1); copy.Add(c == Skip ? null : c); }
                return copy;
            }
            if (!Serialization.IsSerializableType(t, false)) return Skip;
            object inst = Serialization.New(t);
            map[v] = inst;
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }
    }
}
