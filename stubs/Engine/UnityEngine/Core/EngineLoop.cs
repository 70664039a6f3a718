// Stand-in for the Unity engine: the player loop (object registry, lifecycle messages, frame order, destruction).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        internal static int building;                      // > 0: lifecycle waits (scene build, Instantiate)
        internal static SceneData targetScene;             // where new root objects go while a scene is built
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            AddRoot(go, targetScene ?? SceneManager.activeData);
        }

        // ---- scenes and roots
        internal static void AddRoot(GameObject go, SceneData scene)
        {
            SetScene(go, scene);
            scene.roots.Add(go.transform);
        }
        internal static void RemoveRoot(GameObject go) => go.sceneData?.roots.Remove(go.transform);
        internal static List<Transform> RootList(GameObject go) => go.sceneData.roots;
        internal static void SetScene(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            foreach (Transform c in go.transform.m_Children) SetScene(c.gameObject, scene);
        }
        internal static void MoveToScene(GameObject root, SceneData scene)
        {
            if (root.sceneData == scene) return;
            RemoveRoot(root);
            AddRoot(root, scene);
        }

        // Runs build with new root objects going to scene and Awake/OnEnable held back until it is done.
        internal static void BuildIn(SceneData scene, Action build)
        {
            SceneData previous = targetScene;
            targetScene = scene;
            building++;
            try { build(); }
            finally
            {
                building--;
                targetScene = previous;
            }
        }

        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed && g.sceneData != SceneManager.templateData).ToArray();
        internal static IEnumerable<GameObject> LiveRoots() => AllObjects().Where(g => g.transform.m_Parent == null);

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject g in AllObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // A child made for the scene (a path asked of Find, a field the scene fills).
        internal static GameObject NewSceneObject(string name, Transform parent)
        {
            var go = parent == null || parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.isSceneObject = true;
            if (parent != null) go.transform.SetParent(parent, false);
            (go.transform as RectTransform)?.Stretch();
            return go;
        }

        // An inactive prefab template, kept in the hidden prefab scene.
        internal static GameObject NewTemplate(string name)
        {
            GameObject go = null;
            BuildIn(SceneManager.templateData, () =>
            {
                go = NewSceneObject(name, null);
                go.activeSelfFlag = false;
            });
            return go;
        }

        // ---- components
        internal static Component AddComponent(GameObject go, Type type, bool partOfScene)
        {
            if (go.destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceTransform(go);
                return go.m_Transform;
            }
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.Find(rc.m_Type0) == null) AddComponent(go, rc.m_Type0, partOfScene);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                Serialization.FillEmpty(mb, 0, true);
                if (partOfScene) SceneFiller.Fill(mb);
                if (building == 0 && go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void ReplaceTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            var rt = new RectTransform { m_GameObject = go, m_Parent = old.m_Parent, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            List<Transform> siblings = old.m_Parent != null ? old.m_Parent.m_Children : go.sceneData.roots;
            siblings[siblings.IndexOf(old)] = rt;
            go.components[0] = rt;
            go.m_Transform = rt;
            rt.localPosition = old.m_LocalPosition;
            old.destroyed = true;
        }

        // ---- lifecycle
        internal static void Wake(MonoBehaviour mb)
        {
            if (building > 0 || mb.destroyed) return;
            if (!mb.lifeAwoken)
            {
                mb.lifeAwoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.lifeEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.lifeEnabled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (building > 0 || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) Wake(mb);
                else if (c is AudioSource audio && audio.playOnAwake && audio.enabled) audio.Play();
                if (!go.activeInHierarchy) return;
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_Parent == go.transform) WakeTree(child.gameObject);
        }

        internal static void SleepTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, x => true);
                    if (mb.lifeEnabled)
                    {
                        mb.lifeEnabled = false;
                        Messages.Send(mb, "OnDisable");
                    }
                }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.activeSelfFlag) SleepTree(child.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (building > 0 || !mb.lifeAwoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledFlag && !mb.lifeEnabled) { mb.lifeEnabled = true; Messages.Send(mb, "OnEnable"); }
            else if (!mb.enabledFlag && mb.lifeEnabled) { mb.lifeEnabled = false; Messages.Send(mb, "OnDisable"); }
        }

        // Work asked for during a frame that the engine does at the start of the next (scene loads, store answers).
        internal static void NextFrame(Action action) => nextFrame.Add(action);

        // ---- one frame, in the engine's order
        internal static void Frame()
        {
            Action[] asked = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in asked)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Time.Advance();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.lifeEnabled && !mb.lifeStarted)
                {
                    mb.lifeStarted = true;
                    Messages.Send(mb, "Start");
                }
            // No FixedUpdate is sent in this stub, while Unity calls it in physics steps before
            // Update.
            Send("Update");
            Coroutines.Resume();
            Invoker.Run();
            Send("LateUpdate");
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in due) DestroyNow(obj);
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.lifeStarted && mb.lifeEnabled) Messages.Send(mb, message);
        }

        // ---- destruction
        internal static void QueueDestroy(Object obj) => destroyQueue.Add(obj);

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) SleepTree(go);
            List<GameObject> all = GameObject.Descendants(go, true).ToList();
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb) Quiet(mb);
            if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            else RemoveRoot(go);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) behaviours.Remove(mb);
                }
                objects.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.lifeEnabled) { mb.lifeEnabled = false; Messages.Send(mb, "OnDisable"); }
                Quiet(mb);
                behaviours.Remove(mb);
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        static void Quiet(MonoBehaviour mb)
        {
            Coroutines.Stop(mb, x => true);
            Invoker.Cancel(mb, null);
            if (mb.lifeAwoken && !mb.destroyed) Messages.Send(mb, "OnDestroy");
        }

        // ---- reset between runs (tests)
        internal static void Reset()
        {
            // OnDestroy handlers may create objects again (a singleton asked for): destroy those too.
            for (int round = 0; round < 5 && objects.Count > 0; round++)
                foreach (GameObject g in objects.Where(g => g.transform.m_Parent == null).ToArray()) DestroyNow(g);
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            Coroutines.Clear();
            Invoker.Clear();
            building = 0;
            targetScene = null;
        }
    }
}
