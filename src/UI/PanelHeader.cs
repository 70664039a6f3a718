/*
 * Shows a panel title and, when a "Tabs" child exists, a row of tabs built from a prefab and
 * driven by a TabsController. Awake finds the children and subscribes to the controller's change
 * event. The stored active index is pushed to the controller on Start and on each enable. Tab
 * changes are passed on to one external handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    public class PanelHeader : MonoBehaviour
    {
        public GameObject tabPrefab;

        private Text titleText;
        private Transform tabsContainer;
        private TabsController tabsController;
        private Action<object, int, int> tabsChangedHandler;
        /// <summary>
        /// Index asked for by SetActiveTab, kept even without a tab controller so Start and
        /// OnEnable can apply it later; defaults to 0.
        /// </summary>
        private int activeTab;

        private void Awake()
        {
            titleText = transform.Find("Title").GetComponent<Text>();
            tabsContainer = transform.Find("Tabs");

            if (tabsContainer != null)
            {
                tabsController = tabsContainer.GetComponent<TabsController>();
                // Subscribed once in Awake and not removed in this class.
                tabsController.onChanged += HandleTabsChanged;
            }
        }

        private void Start()
        {
            if (tabsContainer != null)
            {
                tabsController.SetIndex(activeTab);
            }
        }
        /// <summary>
        /// Reapplies the stored index each time the panel is enabled again, so a SetActiveTab call
        /// made while hidden takes effect.
        /// </summary>
        private void OnEnable()
        {
            if (tabsContainer != null)
            {
                tabsController.SetIndex(activeTab);
            }
        }

        public void SetTitle(string title)
        {
            titleText.text = title;
        }
        public string GetTitle()
        {
            return titleText.text;
        }

        public void AddTab(string title)
        {
            if (tabsController == null)
                return;

            var go = Instantiate(tabPrefab, tabsContainer, false);
            var tab = go.GetComponent<Tab>();
            tab.SetTitle(title);

            // reset tab
            tabsController.Refresh();
        }
        public void AddTabs(string[] titles)
        {
            foreach (var title in titles)
            {
                AddTab(title);
            }
        }
        public void SetActiveTab(int index)
        {
            activeTab = index;

            if (tabsController == null)
                return;

            tabsController.SetIndex(activeTab);
        }

        private void HandleTabsChanged(object sender, int newIndex, int oldIndex)
        {
            if (tabsChangedHandler != null)
                tabsChangedHandler(sender, newIndex, oldIndex);
        }
        /// <summary>
        /// Replaces rather than adds, so a second call drops the first handler.
        /// </summary>
        public void AddTabsChangedHandler(Action<object, int, int> action)
        {
            tabsChangedHandler = action;
        }
        public void RemoveTabsChangedHandler()
        {
            tabsChangedHandler = null;
        }
    }

}
