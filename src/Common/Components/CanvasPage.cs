/*
 * Shows and hides a UI page with a DOTween sequence that scales, fades and moves its RectTransform
 * and CanvasGroup, wrapped in an RSG promise. Show and Hide merge the caller's options with slide
 * defaults, build the sequence through GetTransition, and hook the page lifecycle calls to the
 * sequence's play and complete events. The page tracks one current sequence and its resolve
 * action, and starting a new transition kills a still-playing one first. The page is activated on
 * the next frame when entering and deactivated after leaving.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using RSG;
using DG.Tweening;

using CYVANO.Common.Navigation;
using CYVANO.Common.Managers;
using CYVANO.Common.Behaviours;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Audio;

namespace CYVANO.Common.Components
{
    [Serializable]
    public class CanvasPageOptions
    {
        public bool asModal = false;
        public Action<System.Object, string, System.Object, Action> callback;
    }

    [RequireComponent(typeof(RectTransform))]
    public class CanvasPage : Page
    {
        /// <summary>
        /// The sequence most recently started by Show or Hide and the resolve of its promise. Both
        /// are replaced together each time a transition starts.
        /// </summary>
        Sequence currentTransition;
        Action currentResolve;

        private RectTransform _rectTransform;
        public RectTransform rectTransform
        {
            get
            {
                // After the first lookup the cached value is returned. If the object has no
                // RectTransform, one is added, so the getter does not return null.
                if (_rectTransform != null) return _rectTransform;

                _rectTransform = gameObject.GetComponent<RectTransform>();
                if (_rectTransform == null) _rectTransform = gameObject.AddComponent<RectTransform>();

                return _rectTransform;
            }
        }

        private CanvasGroup _canvasGroup;
        public CanvasGroup canvasGroup
        {
            get
            {
                if (_canvasGroup != null) return _canvasGroup;

                _canvasGroup = gameObject.GetComponent<CanvasGroup>();
                // A missing CanvasGroup is added the same way, since the fade tweens need one.
                if (_canvasGroup == null) _canvasGroup = gameObject.AddComponent<CanvasGroup>();

                return _canvasGroup;
            }
        }

        public override void Awake()
        {
            // The EventSystemManager singleton is created before the base page setup runs.
            Singleton<EventSystemManager>.CreateInstance();

            base.Awake();
        }

        public override void OnViewDidEnter()
        {
            // As the last sibling, the page draws over its siblings in the same UI parent.
            this.transform.SetAsLastSibling();
        }

        public override IPromise Show()
        {
            // Every Show overload funnels into Show<T>(data, navOptions), where null means default
            // options.
            return this.Show<System.Object>(null, null);
        }

        public override IPromise Show<T>(T data)
        {
            return this.Show<T>(data, null);
        }

        public virtual IPromise Show(NavOptions navOptions = null)
        {
            return this.Show<System.Object>(null, navOptions);
        }

        public virtual IPromise Show<T>(T data, NavOptions navOptions = null)
        {
            // If OnViewCanEnter refuses, the promise is rejected at once; data is not stored and
            // nothing animates.
            if (!OnViewCanEnter()) return Promise.Rejected(new Exception("Cannot enter"));

            this.data = data;

            return new Promise(delegate (Action resolve, Action<Exception> reject) {
                
                // A missing or unset direction defaults to FORWARD, and the direction selects the
                // slide used as the default options.
                var direction = ((navOptions != null && (navOptions.direction != null)) ? (NavDirection)navOptions.direction : NavDirection.FORWARD);
                navOptions = NavOptions.Merge(navOptions, Transitions.Slide(this.rectTransform, NavTransition.IN, direction, true));

                // This is set after the merge, so the IN phase holds whatever the caller passed.
                // GetTransition relies on it to add the from-value tweens.
                navOptions.transition = NavTransition.IN;
                
                Sequence s = GetTransition(navOptions);
                s.onPlay += delegate {
                    // The object is activated on the next frame after play begins, and
                    // ViewWillEnter runs only once that activation has happened.
                    SetActiveNextframe(gameObject, true).Then(delegate () {
                        ViewWillEnter(this.data, navOptions);
                    });
                };
                // This runs only on normal completion. DOTween's Kill does not fire onComplete, so
                // a sequence killed by a later Show or Hide never reaches this point.
                s.onComplete += delegate () {
                    ViewDidEnter(data, navOptions);
                    resolve();
                };

                // A still-playing transition is killed so the new one alone moves the page; the
                // killed one's promise is resolved.
                if (currentTransition != null && currentTransition.IsPlaying()) { currentTransition.Kill(); currentResolve(); }
                currentTransition = s;
                currentResolve = resolve;
                currentTransition.Play();
            });
        }

        public override IPromise Hide()
        {
            return this.Hide(null);
        }

        public virtual IPromise Hide(NavOptions navOptions = null)
        {
            // If leaving is refused, the promise is rejected before any options are merged.
            if (!OnViewCanLeave()) return Promise.Rejected(new Exception("Cannot leave"));

            return new Promise(delegate (Action resolve, Action<Exception> reject) {
                
                var direction = ((navOptions != null && (navOptions.direction != null)) ? (NavDirection)navOptions.direction : NavDirection.FORWARD);
                navOptions = NavOptions.Merge(navOptions, Transitions.Slide(this.rectTransform, NavTransition.OUT, direction, true));
                navOptions.transition = NavTransition.OUT;

                // An already inactive page resolves at once, without calling ViewWillLeave or
                // ViewDidLeave.
                if(!this.gameObject.activeSelf) {
                    resolve();
                    return;
                }

                Sequence s = GetTransition(navOptions);
                s.onPlay += delegate {
                    ViewWillLeave(this.data, navOptions);
                };
                s.onComplete += delegate () {
                    // && binds tighter than ||. The page is deactivated at once when the duration
                    // is set and at most 0.001, or when animate is set to false. Otherwise
                    // deactivation waits a frame, and ViewDidLeave and resolve wait with it.
                    if (navOptions.duration != null && (float)navOptions.duration <= 0.001f || navOptions.animate != null && !(bool)navOptions.animate) {
                        this.gameObject.SetActive(false);
                        ViewDidLeave(data, navOptions);
                        resolve();
                    } else {
                        SetActiveNextframe(gameObject, false).Then(delegate () {
                            ViewDidLeave(data, navOptions);
                            resolve();
                        });
                    }
                };

                // Same takeover as in Show: the old sequence is killed and its promise resolved
                // before this one becomes current.
                if (currentTransition != null && currentTransition.IsPlaying()) { currentTransition.Kill(); currentResolve(); }
                currentTransition = s;
                currentResolve = resolve;
                currentTransition.Play();
            });
        }

        public virtual Sequence GetTransition(NavOptions navOptions = null)
        {
            navOptions = navOptions ?? new NavOptions();

            // When animate is false or the duration is 0 or less, the page snaps to the `to`
            // values and an empty sequence is returned, so the from values are never applied.
            if (navOptions.animate != null && !((bool)navOptions.animate) || (navOptions.duration != null && (((float)navOptions.duration) <= 0)))
            {
                // A single scale value is used on all three axes.
                rectTransform.localScale = new Vector3(navOptions.to.scale, navOptions.to.scale, navOptions.to.scale);
                rectTransform.localPosition = navOptions.to.localPosition;
                canvasGroup.alpha = navOptions.to.fade;

                return  DOTween.Sequence();
            }

            // The ease is set on the whole sequence, not on each tween.
            Sequence transition = DOTween.Sequence().SetEase((Ease)navOptions.easing);
            if (navOptions.transition == NavTransition.IN)
            {
                // Only for IN, zero-length From tweens toward the from values are inserted at time
                // 0 for scale, alpha and position. OUT animates from whatever the current values
                // are.
                transition.Insert(0f, rectTransform.DOScale(navOptions.from.scale, 0f).From());
                transition.Insert(0f, canvasGroup.DOFade(navOptions.from.fade, 0f).From());
                transition.Insert(0f, rectTransform.DOLocalMove(navOptions.from.localPosition, 0f).From());
            }

            // Every tween starts at 0 and shares the same duration, so scale, fade and move run in
            // parallel and end together.
            transition
                .Insert(0f, rectTransform.DOScale(navOptions.to.scale, (float)navOptions.duration))
                .Insert(0f, canvasGroup.DOFade(navOptions.to.fade, (float)navOptions.duration))
                .Insert(0f, rectTransform.DOLocalMove(navOptions.to.localPosition, (float)navOptions.duration));

            return transition;
        }

        protected virtual void DispatchClickEvent(BaseComponent.ClickEvent evt, Sound sound, UnityEngine.Object target = null)
        {
            base.DispatchClickEvent(evt, target);
            // The click event is dispatched first. The sound plays only when one is given, through
            // the AudioManager singleton.
            if(sound != null) Singleton<AudioManager>.instance.PlayOneShot(sound);
        }
    }
}
