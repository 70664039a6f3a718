/*
 * Each frame sets the container's height to the content's current height, so the scroll area
 * follows it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    [System.Serializable]
    public class ScrollContentFitter : MonoBehaviour
    {
        public RectTransform container;
        public RectTransform content;

        private void Update()
        {
            container.sizeDelta = new Vector2(0, content.rect.height);
        }
    }
}
