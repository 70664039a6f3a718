// Stand-in for DOTween: the shortcut tweens on engine objects the game uses.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(() => target.alpha, v => target.alpha = v, Mathf.LerpUnclamped, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.localScale, v => target.localScale = v, Vector3.LerpUnclamped, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Unlike DOTween's DOLocalMove, this one has no snapping parameter, so positions are never
        /// rounded to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = v, Vector3.LerpUnclamped, endValue, duration);
        }
    }
}
