/*
 * Animates a UI element in and out by driving its CanvasGroup alpha, local position and local
 * scale together, each along its own AnimationCurve. Show and Hide stop any running coroutines,
 * record the direction in the shared forward flag, then start three coroutine-backed promises and
 * join them with Promise.All. Each coroutine steps once per frame from a start value to a target
 * and calls its resolve action at the end, so the combined promise settles when the slowest of the
 * three finishes. Toggle reads the forward flag left by the last Show or Hide to choose which one
 * to run.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using CYVANO.Common.Navigation;
using RSG;

namespace CYVANO.Common.Behaviours
{
    /// <summary>
    /// These attributes make Unity add the components that the cached getters below look up.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(CanvasGroup))]
    public class UIFadeMoveScale : MonoBehaviour
    {
        private RectTransform _rectTransform;
        /// <summary>
        /// The component is looked up once and kept in the field; later reads reuse the cached
        /// reference.
        /// </summary>
        public RectTransform rectTransform { get { return _rectTransform = _rectTransform ?? this.GetComponent<RectTransform>(); } }

        private CanvasGroup _canvasGroup;
        public CanvasGroup canvasGroup { get { return _canvasGroup = _canvasGroup ?? this.GetComponent<CanvasGroup>(); } }

        /// <summary>
        /// Show and Hide set this to true only when their direction is BACK. Toggle shows when it
        /// is true and hides when it is false, so a Toggle before any other call hides.
        /// </summary>
        private bool forward = false;
        public float transitionInDuration = 0.25f;
        public float transitionOutDuration = 0.25f;
        public AnimationCurve fadeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve moveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve scaleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        public IPromise Toggle()
        {
            // Example: after Hide(d, BACK) forward is true, so the next Toggle shows. After
            // Show(d, FORWARD) it is false, so the next Toggle hides.
            return (forward) ? Show(transitionInDuration, NavDirection.FORWARD) : Hide(transitionOutDuration, NavDirection.BACK);
        }

        public IPromise Show(float duration, NavDirection direction)
        {
            // StartCoroutine cannot run on an inactive object, so the call is rejected before any
            // state changes.
            if (!this.gameObject.activeInHierarchy) return Promise.Rejected(new Exception("GameObject is inactive: can't start Coroutine"));
            // Stops the coroutines of an earlier Show or Hide so that two animations never write
            // the same properties in the same frame.
            this.StopAllCoroutines();
            this.forward = (direction == NavDirection.BACK);
            
            return Promise.All(new IPromise[] {
                Fade(this.canvasGroup, this.canvasGroup.alpha, 1.0f, this.forward, duration, this.fadeCurve ),
                Move(this.rectTransform, this.rectTransform.localPosition, new Vector3(0, 0, 0), this.forward, duration, this.moveCurve),
                Scale(this.rectTransform, this.rectTransform.localScale,  new Vector3(1, 1, 1), this.forward, duration, this.scaleCurve)
            }).Then(delegate() {
                // Input comes back only after all three animations have resolved.
                this.canvasGroup.interactable = true;
                this.canvasGroup.blocksRaycasts = true;
            });
        }

        public IPromise Hide(float duration, NavDirection direction)
        {
            if (!this.gameObject.activeInHierarchy) return Promise.Rejected(new Exception("GameObject is inactive: can't start Coroutine"));
            this.StopAllCoroutines();
            this.forward = (direction == NavDirection.BACK);
            // Input is cut before the animation starts, so the element cannot be clicked while it
            // leaves.
            this.canvasGroup.interactable = false;
            this.canvasGroup.blocksRaycasts = false;

            return Promise.All(new IPromise[] {
                Fade(this.canvasGroup, this.canvasGroup.alpha, 0.0f, this.forward, duration, this.fadeCurve ),
                Move(this.rectTransform, this.rectTransform.localPosition, new Vector3(-this.rectTransform.rect.width, 0, 0), this.forward, duration, this.moveCurve),
                Scale(this.rectTransform, this.rectTransform.localScale,  new Vector3(0.9f, 0.9f, 1), this.forward, duration, this.scaleCurve)
            });
        }

        public IPromise Fade(CanvasGroup group, float from, float to, bool forward, float duration = 0.25f, AnimationCurve curve = null)
        {
            // The promise settles only when the coroutine calls resolve at its end.
            return new Promise(delegate (Action resolve, Action<Exception> reject) {
                StartCoroutine(FadeCoroutine(group, from, to, forward, duration, curve, resolve));
            });
        }

        public IPromise Move(RectTransform rt, Vector3 from, Vector3 to, bool forward, float duration = 0.25f, AnimationCurve curve = null)
        {
            return new Promise(delegate (Action resolve, Action<Exception> reject) {
                StartCoroutine(MoveCoroutine(rt, from, to, forward, duration, curve, resolve));
            });
        }

        public IPromise Scale(RectTransform rt, Vector3 from, Vector3 to, bool forward, float duration = 0.25f, AnimationCurve curve = null)
        {
            return new Promise(delegate (Action resolve, Action<Exception> reject) {
                StartCoroutine(ScaleCoroutine(rt, from, to, forward, duration, curve, resolve));
            });
        }

        IEnumerator FadeCoroutine(CanvasGroup group, float from, float to, bool forward, float duration = 0.25f, AnimationCurve curve = null, Action done = null)
        {
            // The comparison is exact. If alpha already equals the target, the promise resolves at
            // once and nothing animates.
            if (group.alpha.Equals(to))
            {
                if (done != null) done();
                yield break;
            }

            // A null curve falls back to the same ease-in-out curve the public fields default to.
            curve = curve ?? AnimationCurve.EaseInOut(0, 0, 1, 1);

            float timer = 0.0f;
            // The loop runs one frame past duration, and Clamp01 pins t to 1 on that frame so the
            // last value written is the target. With duration 0 the ratio is infinite, clamps to
            // 1, and the value jumps to the target in a single frame.
            while (timer <= duration)
            {
                timer += Time.deltaTime;
                // When forward is true the curve is played from `from` to `to`. Otherwise it is
                // evaluated at 1 - t and lerped from `to` back to `from`. For a curve symmetric
                // about its midpoint, such as the default ease-in-out, both branches give the same
                // value: at t = 0.25 each yields from + (to - from) * curve(0.25).
                group.alpha = (forward) ? Mathf.Lerp(from, to, curve.Evaluate(Mathf.Clamp01(timer / duration))) : Mathf.Lerp(to, from, curve.Evaluate(Mathf.Clamp01(1f - (timer / duration))));
                yield return null;
            }

            if (done != null) done();
        }

        IEnumerator MoveCoroutine(RectTransform rt, Vector3 from, Vector3 to, bool forward, float duration = 0.25f, AnimationCurve curve = null, Action done = null)
        {
            // Vector3.Equals compares components exactly, so even a tiny offset from the target
            // runs the full animation.
            if (rt.localPosition.Equals(to))
            {
                if (done != null) done();
                yield break;
            }

            curve = curve ?? AnimationCurve.EaseInOut(0, 0, 1, 1);

            float timer = 0.0f;
            while (timer <= duration)
            {
                timer += Time.deltaTime;
                // Uses the same forward and mirrored stepping as the fade, applied to
                // localPosition.
                rt.localPosition = (forward) ? Vector3.Lerp(from, to, curve.Evaluate(Mathf.Clamp01(timer / duration))) : Vector3.Lerp(to, from, curve.Evaluate(Mathf.Clamp01(1f - (timer / duration))));
                yield return null;
            }

            if (done != null) done();
        }

        IEnumerator ScaleCoroutine(RectTransform rt, Vector3 from, Vector3 to, bool forward, float duration = 0.25f, AnimationCurve curve = null, Action done = null)
        {
            if (rt.localScale.Equals(to))
            {
                if (done != null) done();
                yield break;
            }

            curve = curve ?? AnimationCurve.EaseInOut(0, 0, 1, 1);

            float timer = 0.0f;
            while (timer <= duration)
            {
                timer += Time.deltaTime;
                rt.localScale = (forward) ? Vector3.Lerp(from, to, curve.Evaluate(Mathf.Clamp01(timer / duration))) : Vector3.Lerp(to, from, curve.Evaluate(Mathf.Clamp01(1f - (timer / duration))));
                yield return null;
            }

            // done runs only after the final frame has written the target, so Show re-enables
            // input only once all three values have arrived.
            if (done != null) done();
        }
    }
}
