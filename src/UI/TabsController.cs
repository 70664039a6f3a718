using System.Collections.Generic;
using CYVANO.Common.Components;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// A strip of Tab buttons under this object. The active tab's button is not interactable;
    /// clicking another tab selects it. Every SetIndex raises onChanged, also for the same index,
    /// so a panel re-shows its current tab.
    /// </summary>
    public class TabsController : BaseComponent
    {
        public event ChangeEvent<int> onChanged;

        private List<Tab> tabs = new List<Tab>();
        private int index = -1;

        /// <summary>
        /// Takes in the tabs added under this object since the last call.
        /// </summary>
        public void Refresh()
        {
            foreach (Tab tab in GetComponentsInChildren<Tab>())
            {
                if (!tabs.Contains(tab))
                {
                    tabs.Add(tab);
                    tab.GetComponent<Button>().onClick.AddListener(() => SetIndex(tabs.IndexOf(tab)));
                }
            }

            UpdateTabs();
        }

        public void SetIndex(int newIndex)
        {
            int oldIndex = index;

            index = newIndex;
            UpdateTabs();
            DispatchChangeEvent(onChanged, newIndex, oldIndex);
        }

        private void UpdateTabs()
        {
            for (int i = 0; i < tabs.Count; i++)
            {
                tabs[i].GetComponent<Button>().interactable = i != index;
            }
        }
    }
}
