// Stand-in for Unity UI: a scroll view (no scrolling here: the content it moves).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }
}
