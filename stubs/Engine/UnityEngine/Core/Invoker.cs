// Stand-in for the Unity engine: Invoke/InvokeRepeating timers (scaled time, methods found by name).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Invoker
    {
        sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float time, repeat;
        }

        static readonly List<Timer> timers = new List<Timer>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float repeat) =>
            timers.Add(new Timer { owner = owner, method = method, time = Time.time + delay, repeat = repeat });

        internal static void Cancel(MonoBehaviour owner, string method) =>
            timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            timers.Exists(t => t.owner == (object)owner && t.method == method);

        internal static void Run()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (!timers.Contains(t)) continue;
                if (!Object.Alive(t.owner)) { timers.Remove(t); continue; }
                if (Time.time < t.time) continue;
                if (t.repeat > 0f) t.time += t.repeat;
                else timers.Remove(t);
                if (!Messages.Send(t.owner, t.method))
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
            }
        }

        internal static void Clear() => timers.Clear();
    }
}
