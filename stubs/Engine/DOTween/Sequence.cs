// Stand-in for DOTween: a sequence of nested tweens on one timeline, eased as a whole.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            children.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        // The tweens at the start capture their start values together, after any From tween
        // has put its target at its from value.
        internal override void Startup()
        {
            started = true;
            foreach (var child in children)
            {
                if (child.Key <= 0f && !child.Value.started) child.Value.Startup();
            }
        }

        internal override void Goto(float time)
        {
            float at = duration <= 0f ? 0f : EaseFunctions.Evaluate(ease, time / duration) * duration;
            foreach (var child in children)
            {
                if (at < child.Key && time < duration) continue;
                if (!child.Value.started) child.Value.Startup();
                child.Value.Goto(Math.Min(Math.Max(at - child.Key, 0f), child.Value.duration));
            }
        }
    }
}
