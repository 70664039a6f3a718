/*
 * Each frame sets the container's width to the text's preferred width and keeps its height;
 * SetAmount changes the text, and the next Update resizes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    [System.Serializable]
    public class TextFitter : MonoBehaviour
    {
        public RectTransform container;
        public Text txt;

        private void Update()
        {
            container.sizeDelta = new Vector2(txt.preferredWidth, container.rect.height);
        }

        public void SetAmount(int value)
        {
            txt.text = value.ToString();
        }
    }
}
