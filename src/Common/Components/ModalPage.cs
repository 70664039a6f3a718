using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using RSG;

using CYVANO.Common.Navigation;

namespace CYVANO.Common.Components
{
    /// <summary>
    /// Overlay page from PageManager.CreateModal/CreateAlert. Present shows it over the pages, with
    /// a "Backdrop" button behind its content when the options ask for one; Dismiss hides it and
    /// hands the result to the OnDidDismiss callbacks (null when the backdrop dismissed it).
    /// </summary>
    public class ModalPage : CanvasPage
    {
        protected TextGenerator textGen = new TextGenerator();

        private ModalOptions options = new ModalOptions();
        private bool isOpen;
        private List<Action<object>> dismissCallbacks = new List<Action<object>>();
        private Button backdrop;

        public override void Awake()
        {
            base.Awake();

            // A modal is hidden until it is presented.
            if (!isOpen) gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets the data and options of the next presentation; the callbacks of an earlier one are
        /// dropped.
        /// </summary>
        internal void Prepare(object data, ModalOptions options)
        {
            this.data = data;
            this.options = options ?? new ModalOptions();
            dismissCallbacks.Clear();
        }

        /// <summary>
        /// Presenting an open modal shows it again with its current data, on top of the others.
        /// </summary>
        public IPromise Present()
        {
            isOpen = true;
            PageManager.instance.ModalPresented(this);
            transform.SetAsLastSibling();

            if (options.showBackdrop)
            {
                if (backdrop == null) backdrop = CreateBackdrop();
                backdrop.gameObject.SetActive(true);
            }
            else if (backdrop != null)
            {
                backdrop.gameObject.SetActive(false);
            }

            return Show(data, null);
        }

        /// <summary>
        /// The callbacks run at once, while the modal slides out; a modal that is not open is left
        /// alone.
        /// </summary>
        public void Dismiss(object result = null)
        {
            if (!isOpen) return;

            isOpen = false;
            PageManager.instance.ModalDismissed(this);
            Hide(null);

            Action<object>[] callbacks = dismissCallbacks.ToArray();
            dismissCallbacks.Clear();
            foreach (Action<object> callback in callbacks) callback(result);
        }

        public void OnDidDismiss(Action<object> callback)
        {
            dismissCallbacks.Add(callback);
        }

        private Button CreateBackdrop()
        {
            GameObject go = new GameObject("Backdrop", typeof(RectTransform));
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.SetParent(transform, false);
            rect.SetAsFirstSibling();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            go.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);

            Button button = go.AddComponent<Button>();
            button.onClick.AddListener(() => {
                if (options.enableBackdropDismiss) Dismiss(null);
            });
            return button;
        }
    }
}
