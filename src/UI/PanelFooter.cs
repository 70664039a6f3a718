using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// A panel's footer: its main button (usually close) runs the handlers added to it.
    /// </summary>
    public class PanelFooter : MonoBehaviour
    {
        public void AddMainButtonHandler(Action handler)
        {
            transform.Find("MainButton").GetComponent<Button>().onClick.AddListener(() => handler());
        }
    }
}
