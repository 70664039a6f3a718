// Stand-in for the Unity engine: GameObject, its component list and its active state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isSceneObject;
        internal SceneData sceneData;
        internal Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            this.components.Add(m_Transform);
            isSceneObject = EngineLoop.building > 0;
            EngineLoop.Register(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public Scene scene => new Scene(sceneData);
        /// <summary>
        /// Any integer is kept here, while Unity reports a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.activeSelfFlag) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was && !now) EngineLoop.SleepTree(this);
            else if (!was && now) EngineLoop.WakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => EngineLoop.AddComponent(this, type, false);

        internal Component Find(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // A scene object adds a missing component on request, as if the scene had it.
        internal Component FindOrAdd(Type type)
        {
            Component c = Find(type);
            if (c == null && isSceneObject && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                c = EngineLoop.AddComponent(this, type, true);
            return c;
        }

        /// <summary>
        /// On a scene object, a missing component is added and returned here; Unity returns null.
        /// </summary>
        public T GetComponent<T>() => (T)(object)FindOrAdd(typeof(T));
        public Component GetComponent(Type type) => FindOrAdd(type);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = Descendants(this, includeInactive).Select(g => g.Find(type)).FirstOrDefault(x => x != null);
            if (c == null && isSceneObject)
                c = Descendants(this, true).Select(g => g.Find(type)).FirstOrDefault(x => x != null) ?? FindOrAdd(type);
            return c;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Descendants(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (t.m_GameObject.activeInHierarchy || t == m_Transform)
                {
                    Component c = t.m_GameObject.Find(typeof(T));
                    if (c != null) return (T)(object)c;
                }
            return default;
        }

        // The object itself and its descendants, depth first; inactive branches are skipped unless asked for.
        internal static IEnumerable<GameObject> Descendants(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy) yield break;
            yield return root;
            foreach (Transform child in root.m_Transform.m_Children.ToArray())
                foreach (GameObject g in Descendants(child.m_GameObject, includeInactive))
                    yield return g;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                // A leading '/' asks for a root; otherwise the path may start at any object.
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject start in name.StartsWith("/") ? EngineLoop.LiveRoots() : EngineLoop.AllObjects())
                    if (start.activeInHierarchy && start.name == parts[0])
                    {
                        Transform t = parts.Length > 1 ? start.transform.FindHonest(parts[1], false) : start.transform;
                        if (t != null) return t.gameObject;
                    }
                return null;
            }
            return EngineLoop.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }
}
