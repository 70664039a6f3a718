// Stand-in for DOTween: creates tweens and plays every active one each frame (scaled game time),
// driven by the packages' hidden runner object.
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void DOSetter<in T>(T pNewValue);

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new ValueTweener<float>(v => setter(v), UnityEngine.Mathf.LerpUnclamped, startValue, endValue, duration);
        }

        internal static void Add(Tween tween)
        {
            tween.active = true;
            tweens.Add(tween);
            UnityEngine.Events.PackageRunner.Ensure();
        }

        internal static void Remove(Tween tween)
        {
            tween.active = false;
            tweens.Remove(tween);
        }

        internal static void Tick()
        {
            float deltaTime = UnityEngine.Time.deltaTime;
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active) continue;
                try
                {
                    tween.Tick(deltaTime);
                }
                catch (System.Exception e)
                {
                    Remove(tween);
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        internal static void Clear()
        {
            foreach (var tween in tweens) tween.active = false;
            tweens.Clear();
        }
    }
}
