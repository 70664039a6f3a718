using CYVANO.Common.Components;
using UnityEngine.EventSystems;

namespace CYVANO.MapSystem
{
    /// <summary>
    /// The map's compass; a tap raises clicked.
    /// </summary>
    public class Compass : BaseComponent, IPointerClickHandler
    {
        public event BaseEvent clicked;

        public void OnPointerClick(PointerEventData eventData)
        {
            DispatchEvent(clicked);
        }
    }
}
