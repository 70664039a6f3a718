/*
 * Registers pages by name and moves between them. The shown pages live in a list of stacks: the
 * first is the base, and each modal-style root adds one more. The active page is the last page of
 * the last stack, and Shown flattens the stacks in that order. Push and Pop work on the top stack,
 * hiding the page that leaves and showing the one that comes next with merged NavOptions.
 * Destroyed pages are purged before reads, and modal pages are tracked apart, in presentation
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using RSG;

using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Navigation
{
    /// <summary>
    /// Page registry and navigation. Pages are found by object name, scene pages by scene name.
    /// One stack holds the shown pages (SetRoot, Push, Pop); a root set with CanvasPageOptions
    /// asModal opens a stack over it, which its last Pop closes. Modals are presented apart from
    /// the stacks.
    /// </summary>
    public class PageManager : Singleton<PageManager>
    {
        /// <summary>
        /// A page registered later under the same object name replaces the earlier one.
        /// </summary>
        private Dictionary<string, Page> pages = new Dictionary<string, Page>();
        /// <summary>
        /// Holds one page per scene; the last one registered from a scene wins.
        /// </summary>
        private Dictionary<string, ScenePage> scenePages = new Dictionary<string, ScenePage>();
        /// <summary>
        /// Never empty: Purge keeps index 0 and HideAll resets to one empty list, so top always
        /// exists.
        /// </summary>
        private List<List<Page>> stacks = new List<List<Page>> { new List<Page>() };
        private List<ModalPage> openModals = new List<ModalPage>();

        private List<Page> top
        {
            get { return stacks[stacks.Count - 1]; }
        }

        public static IPromise Wait(float seconds)
        {
            return new Promise((resolve, reject) => {
                // The coroutine runs on the instance because this method is static.
                instance.StartCoroutine(WaitFor(seconds, resolve));
            });
        }

        private static IEnumerator WaitFor(float seconds, Action resolve)
        {
            yield return new WaitForSeconds(seconds);
            resolve();
        }

        #region Registry
        public void FindAndRegisterPages(Transform root)
        {
            foreach (Page page in root.GetComponentsInChildren<Page>(true)) Register(page);
        }

        internal void Register(Page page)
        {
            if (page is ScenePage) scenePages[page.gameObject.scene.name] = (ScenePage)page;
            else pages[page.name] = page;
        }

        public ScenePage GetScenePage(string name)
        {
            ScenePage page;
            // A page destroyed with its unloaded scene compares equal to null in Unity, so a stale
            // entry reads as not found.
            return scenePages.TryGetValue(name, out page) && page != null ? page : null;
        }

        private Page GetPage(string name)
        {
            Page page;
            return pages.TryGetValue(name, out page) && page != null ? page : null;
        }

        private static IPromise NotFound(string name)
        {
            Debug.LogError("Page not found: " + name);
            return Promise.Rejected(new Exception("Page not found: " + name));
        }
        #endregion

        #region Scenes
        /// <summary>
        /// Shows the scene page and hides the other scene pages; those marked keepActive are made
        /// active instead.
        /// </summary>
        public IPromise ShowScene(string name, object data = null)
        {
            ScenePage scene = GetScenePage(name);
            if (scene == null) return NotFound(name);

            foreach (ScenePage other in scenePages.Values.ToArray())
            {
                if (other == null || other == scene) continue;
                // Null entries are scene pages destroyed with their scene and are skipped.
                if (other.keepActive) other.gameObject.SetActive(true);
                else other.Hide();
            }
            return scene.Show(data);
        }

        public IPromise HideScene(string name)
        {
            ScenePage scene = GetScenePage(name);
            return scene != null ? scene.Hide() : NotFound(name);
        }
        #endregion

        #region Stack
        /// <summary>
        /// Hides every stacked page and makes this one the only one; with CanvasPageOptions asModal
        /// the stack stays and the page opens a new one over it.
        /// </summary>
        public IPromise SetRoot(string name, object data = null)
        {
            Page page = GetPage(name);
            if (page == null) return NotFound(name);

            NavOptions nav = new NavOptions { direction = NavDirection.FORWARD };
            CanvasPageOptions options = data as CanvasPageOptions;
            if (options != null && options.asModal)
            {
                // The pages below are not hidden here, so they stay shown under the new stack.
                stacks.Add(new List<Page>());
            }
            else
            {
                // Hides every shown page except this one and resets to a single empty base stack.
                HideAll(page, nav);
            }
            // Example: with base [A, B], SetRoot("C") gives [[C]]; with asModal it gives [[A, B],
            // [C]].
            top.Add(page);
            return ShowPage(page, data, nav);
        }

        public IPromise Push(string name)
        {
            return Push<object>(name, null);
        }

        public IPromise Push<T>(string name, T data, NavOptions nav = null)
        {
            Page page = GetPage(name);
            if (page == null) return NotFound(name);

            // The caller's fields win, and the direction defaults to FORWARD.
            nav = NavOptions.Merge(nav, new NavOptions { direction = NavDirection.FORWARD });
            Page active = GetActive();
            if (active != null && active != page) HidePage(active, nav);
            top.Add(page);
            return ShowPage(page, data, nav);
        }

        /// <summary>
        /// Goes back to the page under the active one; a modal root closes its stack. The root of
        /// the first stack stays.
        /// </summary>
        public IPromise Pop(NavOptions nav = null)
        {
            Purge();
            nav = NavOptions.Merge(nav, new NavOptions { direction = NavDirection.BACK });
            List<Page> stack = top;
            // Nothing happens when the top stack is empty, or when it is the base stack holding
            // only its root.
            if (stack.Count == 0 || stack.Count == 1 && stacks.Count == 1) return Promise.Resolved();

            Page leaving = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            if (stack.Count == 0)
            {
                stacks.Remove(stack);
                // The stack below is not shown again here, because SetRoot with asModal never hid
                // it.
                return HidePage(leaving, nav);
            }
            HidePage(leaving, nav);
            // The page below is shown again with the data it was last shown with.
            return ShowPage(stack[stack.Count - 1], stack[stack.Count - 1].data, nav);
        }

        public IPromise PopToRoot(NavOptions nav = null)
        {
            Purge();
            nav = NavOptions.Merge(nav, new NavOptions { direction = NavDirection.BACK });
            List<Page> stack = top;
            if (stack.Count < 2) return Promise.Resolved();

            HidePage(stack[stack.Count - 1], nav);
            // Only the top page is hidden; the ones in between were hidden when pages were pushed
            // over them.
            stack.RemoveRange(1, stack.Count - 1);
            return ShowPage(stack[0], stack[0].data, nav);
        }

        public Page GetActive()
        {
            List<Page> shown = Shown();
            // The last page of the last stack, so a modal-style stack's top page wins over the
            // base.
            return shown.Count > 0 ? shown[shown.Count - 1] : null;
        }

        public Page GetPrevious()
        {
            List<Page> shown = Shown();
            return shown.Count > 1 ? shown[shown.Count - 2] : null;
        }

        public void Clear()
        {
            HideAll(null, new NavOptions { direction = NavDirection.BACK });
        }

        private List<Page> Shown()
        {
            Purge();
            return stacks.SelectMany(stack => stack).ToList();
        }

        /// <summary>
        /// Drops pages destroyed with their scene.
        /// </summary>
        private void Purge()
        {
            // The loop stops at index 1, so the base stack stays even when it is empty.
            foreach (List<Page> stack in stacks) stack.RemoveAll(page => page == null);
            for (int i = stacks.Count - 1; i > 0; i--)
            {
                if (stacks[i].Count == 0) stacks.RemoveAt(i);
            }
        }

        private void HideAll(Page except, NavOptions nav)
        {
            foreach (Page page in Shown())
            {
                if (page != except) HidePage(page, nav);
            }
            // The stacks are replaced only after every page has been hidden.
            stacks = new List<List<Page>> { new List<Page>() };
        }

        private static IPromise ShowPage(Page page, object data, NavOptions nav)
        {
            CanvasPage canvasPage = page as CanvasPage;
            // Only a CanvasPage takes the NavOptions; a plain page is shown without them.
            return canvasPage != null ? canvasPage.Show(data, nav) : page.Show(data);
        }

        private static IPromise HidePage(Page page, NavOptions nav)
        {
            CanvasPage canvasPage = page as CanvasPage;
            return canvasPage != null ? canvasPage.Hide(nav) : page.Hide();
        }
        #endregion

        #region Modals
        /// <summary>
        /// The registered modal, set up with data and options for its next Present.
        /// </summary>
        public ModalPage CreateModal(string name, object data, ModalOptions options = null)
        {
            // A page registered under that name that is not a ModalPage is treated as not found.
            ModalPage modal = GetPage(name) as ModalPage;
            if (modal == null)
            {
                Debug.LogError("Page not found: " + name);
                return null;
            }
            modal.Prepare(data, options);
            return modal;
        }

        /// <summary>
        /// Presents the "AlertModal" page with the alert.
        /// </summary>
        public ModalPage CreateAlert(string message, AlertType type, float seconds, ModalOptions options = null)
        {
            // The message, its type and its duration are bundled into one Alert as the modal's
            // data.
            ModalPage alert = CreateModal("AlertModal", new Alert(message, type, seconds), options);
            if (alert != null) alert.Present();
            return alert;
        }

        /// <summary>
        /// Dismisses the modal presented last that is still open.
        /// </summary>
        public void DismissModal()
        {
            // Modals destroyed with their scene are dropped before the last one is picked.
            openModals.RemoveAll(modal => modal == null);
            if (openModals.Count > 0) openModals[openModals.Count - 1].Dismiss();
        }

        internal void ModalPresented(ModalPage modal)
        {
            // Removing first and then adding moves a modal presented again to the end, so it is
            // never listed twice.
            openModals.Remove(modal);
            openModals.Add(modal);
        }

        internal void ModalDismissed(ModalPage modal)
        {
            openModals.Remove(modal);
        }
        #endregion
    }
}
