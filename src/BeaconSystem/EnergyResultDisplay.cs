/*
 * Displays a value in this object's Text with a leading plus when positive. Show fades the value
 * in, and a scheduled Reset fades it out 1.5 seconds after the most recent call. Update rebuilds
 * the text every frame inside a color tag whose alpha eases toward targetOpacity by a tenth of the
 * gap.
 */
namespace CYVANO.BeaconSystem
{
    using UnityEngine;
    using UnityEngine.UI;

    public class EnergyResultDisplay : MonoBehaviour
    {
        public Text valueText;
        public float targetOpacity;
        public Color32 textColor;
        public Color32 textDestColor;
        public Color32 textCurrColor;
        public string label = string.Empty;
        public float value;

        private void Start()
        {
            valueText = GetComponent<Text>();
            valueText.text = string.Empty;
            textColor = valueText.color;
        }

        private void Update()
        {
            // The destination keeps the Text's original RGB and only swaps the alpha, so opacity 1
            // gives alpha 255 and 0.5 gives 127.
            textDestColor = new Color32(textColor.r, textColor.g, textColor.b, (byte)Mathf.Floor(targetOpacity * 255));
            textCurrColor = Color32.Lerp(textCurrColor, textDestColor, 0.1f);
            valueText.text = "<color=" + Color32ToHex(textCurrColor) + ">" + (value > 0 ? "+" : string.Empty) + value.ToString("0.##") + "</color>";
        }

        private void OnDisable()
        {
            textDestColor = textCurrColor = new Color32(textColor.r, textColor.g, textColor.b, 0);
            if (valueText != null)
            {
                valueText.text = string.Empty;
            }
        }

        public void Show(float value)
        {
            this.value = value;
            targetOpacity = 1;
            // Dropping any pending Reset first means each new value gets a full 1.5 seconds on
            // screen.
            CancelInvoke("Reset");
            Invoke("Reset", 1.5f);
        }

        private string Color32ToHex(Color32 color)
        {
            // Writes #RRGGBBAA in hex, so opaque white becomes #FFFFFFFF, as the rich-text color
            // tag expects.
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.r, color.g, color.b, color.a);
        }

        private void Reset()
        {
            targetOpacity = 0;
        }
    }
}
