/*
 * Animates a switch. Clicking the handle flips isOn, and each frame the handle slides toward one
 * of two positions set by the handle and container widths. The state label also tints toward blue
 * or translucent white.
 */
namespace CYVANO.BeaconSystem
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ArToggle : MonoBehaviour
    {
        public Button handle;
        public bool isOn = false;
        public Text stateText;

        private RectTransform rectTransform;

        private void Start()
        {
            rectTransform = handle.GetComponent<RectTransform>();

            handle.onClick.AddListener(() =>
            {
                isOn = !isOn;
            });
        }

        private void Update()
        {
            float target;

            if (isOn)
            {
                // With a 40-wide handle in a 100-wide container, the on position is -20 + 50 = 30,
                // and the off position below is -20 - 50 = -70.
                target = (-rectTransform.rect.width / 2) + GetComponent<RectTransform>().rect.width / 2;
                // The target is the Lerp's first argument, so each frame moves 80% of the way to
                // it and the handle settles within a few frames.
                rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(target, rectTransform.anchoredPosition.x, 0.2f), 0f);
                stateText.color = Color32.Lerp(new Color32(40, 208, 233, 255), stateText.color, 0.2f);
            }
            else
            {
                target = (-rectTransform.rect.width / 2) - GetComponent<RectTransform>().rect.width / 2;
                rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(target, rectTransform.anchoredPosition.x, 0.2f), 0f);
                stateText.color = Color32.Lerp(new Color32(255, 255, 255, 127), stateText.color, 0.2f);
            }
        }
    }
}
