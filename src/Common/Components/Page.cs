using System;
using System.Collections;

using UnityEngine;

using RSG;

using CYVANO.Common.Navigation;

namespace CYVANO.Common.Components
{
    /// <summary>
    /// Base of every page: registers with the page manager when it wakes (by object name; scene
    /// pages by scene name) and runs its view hooks around transitions.
    /// </summary>
    public class Page : BaseComponent
    {
        public static bool appExists
        {
            get { return App.instance != null; }
        }

        protected PageManager pageManager;
        protected internal object data;
        private bool viewLoaded;

        public virtual void Awake()
        {
            pageManager = PageManager.instance;
            pageManager.Register(this);

            OnViewPreLoad();
        }

        public virtual void Start()
        {
            LoadView();
        }

        /// <summary>
        /// OnViewDidLoad runs once the page's children are awake too (they set themselves up in
        /// their Awake, after the page's): before the page first enters, or at its Start.
        /// </summary>
        private void LoadView()
        {
            if (viewLoaded) return;
            viewLoaded = true;
            OnViewDidLoad();
        }

        public virtual IPromise Show()
        {
            return Show<object>(null);
        }

        /// <summary>
        /// Without a transition: the object turns active, then the enter hooks run.
        /// </summary>
        public virtual IPromise Show<T>(T data)
        {
            if (!OnViewCanEnter()) return Promise.Rejected(new Exception("Cannot enter"));

            this.data = data;
            NavOptions navOptions = new NavOptions { direction = NavDirection.FORWARD, transition = NavTransition.IN };
            gameObject.SetActive(true);
            ViewWillEnter(this.data, navOptions);
            ViewDidEnter(this.data, navOptions);
            return Promise.Resolved();
        }

        public virtual IPromise Hide()
        {
            if (!OnViewCanLeave()) return Promise.Rejected(new Exception("Cannot leave"));
            if (!gameObject.activeSelf) return Promise.Resolved();

            NavOptions navOptions = new NavOptions { direction = NavDirection.FORWARD, transition = NavTransition.OUT };
            ViewWillLeave(data, navOptions);
            gameObject.SetActive(false);
            ViewDidLeave(data, navOptions);
            return Promise.Resolved();
        }

        public virtual bool OnViewCanEnter()
        {
            return true;
        }

        public virtual bool OnViewCanLeave()
        {
            return true;
        }

        // Each hook level calls the one with fewer arguments, so an override at any level runs.
        protected void ViewWillEnter(object data, NavOptions navOptions)
        {
            LoadView();
            OnViewWillEnter(data, navOptions);
        }

        protected void ViewDidEnter(object data, NavOptions navOptions)
        {
            OnViewDidEnter(data);
        }

        /// <summary>
        /// No page has a will-leave hook.
        /// </summary>
        protected void ViewWillLeave(object data, NavOptions navOptions)
        {
        }

        protected void ViewDidLeave(object data, NavOptions navOptions)
        {
            OnViewDidLeave(data, navOptions);
        }

        public virtual void OnViewPreLoad() { }

        public virtual void OnViewDidLoad() { }

        public virtual void OnViewWillEnter() { }

        public virtual void OnViewWillEnter(object data)
        {
            OnViewWillEnter();
        }

        public virtual void OnViewWillEnter(object data, NavOptions navOptions)
        {
            OnViewWillEnter(data);
        }

        public virtual void OnViewDidEnter() { }

        public virtual void OnViewDidEnter(object data)
        {
            OnViewDidEnter();
        }

        public virtual void OnViewDidLeave() { }

        public virtual void OnViewDidLeave(object data)
        {
            OnViewDidLeave();
        }

        public virtual void OnViewDidLeave(object data, NavOptions navOptions)
        {
            OnViewDidLeave(data);
        }

        /// <summary>
        /// Sets the object's active state one frame later; runs on the page manager, which stays
        /// active while the page may not be.
        /// </summary>
        protected IPromise SetActiveNextframe(GameObject target, bool active)
        {
            return new Promise((resolve, reject) => {
                PageManager.instance.StartCoroutine(SetActiveAfterFrame(target, active, resolve));
            });
        }

        private IEnumerator SetActiveAfterFrame(GameObject target, bool active, Action resolve)
        {
            yield return null;
            if (target != null) target.SetActive(active);
            resolve();
        }

        protected static IPromise Wait(float seconds)
        {
            return PageManager.Wait(seconds);
        }
    }
}
