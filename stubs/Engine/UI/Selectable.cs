// Stand-in for Unity UI: the base of the controls. A control takes input when it is interactable,
// active, and no CanvasGroup on it or above it turns interaction off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = (CanvasGroup)t.gameObject.Find(typeof(CanvasGroup));
                if (group != null && !group.interactable) return false;
            }
            return true;
        }
    }
}
