// Stand-in for DOTween: a tween of one value (float, Vector3, ...) between a start and an end.
using System;

namespace DG.Tweening
{
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T start;
        private T end;

        internal ValueTweener(Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T end, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.end = end;
            this.duration = duration;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        internal ValueTweener(Action<T> setter, Func<T, T, float, T> lerp, T start, T end, float duration)
            : this(() => start, setter, lerp, end, duration)
        {
        }

        internal override void Startup()
        {
            started = true;
            start = getter();
        }

        // From: the given end value becomes the start, the target jumps to it now, and the
        // current value becomes the end.
        internal override void MakeFrom()
        {
            T current = getter();
            start = end;
            end = current;
            started = true;
            setter(start);
        }

        internal override void Goto(float time)
        {
            float fraction = duration <= 0f ? 1f : EaseFunctions.Evaluate(ease, time / duration);
            setter(lerp(start, end, fraction));
        }
    }
}
