/*
 * Each frame sizes rt to the text's preferred height and sets content to rt's height minus 60.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    [System.Serializable]
    public class ContentTextFitter : MonoBehaviour
    {
        public RectTransform rt;
        public RectTransform content;
        public Text txt;

        private void Update()
        {
            rt.sizeDelta = new Vector2(0, txt.preferredHeight);
            content.sizeDelta = new Vector2(0, rt.rect.height - 60);
        }
    }
}
