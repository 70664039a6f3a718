/*
 * Shows a label and a signed value as rich text whose colors fade in and out. Show stores the
 * result, sets full target opacity and schedules Reset after 1.5 seconds, which sets the target
 * back to zero. Update eases both colors toward alpha targetOpacity × 255 and rebuilds the string
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.BattleSystem {
    public class AttackResultDisplay : MonoBehaviour {
        public Text valueText;
        public string label = string.Empty;
        public float value;
        public float targetOpacity;
        public Color32 textColor;
        public Color32 textDestColor;
        public Color32 textCurrColor;
        public Color32 highlightColor;
        public Color32 highlightDestColor;
        public Color32 highlightCurrColor;

        private void Start() {
            valueText = GetComponent<Text>();
            valueText.text = string.Empty;
            textColor = valueText.color;
        }

        private void Update() {
            textDestColor = new Color32(textColor.r, textColor.g, textColor.b, (byte)Mathf.Floor(targetOpacity * 255));
            highlightDestColor = new Color32(highlightColor.r, highlightColor.g, highlightColor.b, (byte)Mathf.Floor(targetOpacity * 255));
            // Each frame moves the current colors 10% of the way to their destinations.
            textCurrColor = Color32.Lerp(textCurrColor, textDestColor, 0.1f);
            highlightCurrColor = Color32.Lerp(highlightCurrColor, highlightDestColor, 0.1f);
            
            // A null label or a value of zero clears the text. Because Show rounds its input, 0.4
            // becomes 0 and shows nothing, 12.6 renders as +13, and -3 renders as -3.
            if(label != null && value != 0) {
                valueText.text = "<color=" + Color32ToHex(textCurrColor) + ">" + label.ToUpper() + "</color>" +
                    "  <color=" + Color32ToHex(highlightCurrColor) + ">" + (value > 0 ? "+" : string.Empty) + value.ToString("0.##") + "</color>";
            } else {
                valueText.text = string.Empty;
            }
        }

        private void OnDisable() {
            // Enabling and disabling both start the display fully transparent with no label, so it
            // stays blank until the next Show.
            this.textDestColor = this.textCurrColor = new Color32(this.textColor.r, this.textColor.g, this.textColor.b, 0);
            this.highlightDestColor = this.highlightCurrColor = new Color32(this.highlightColor.r, this.highlightColor.g, this.highlightColor.b, 0);
            this.label = null;
            this.value = 0;
        }

        private void OnEnable() {
            this.textDestColor = this.textCurrColor = new Color32(this.textColor.r, this.textColor.g, this.textColor.b, 0);
            this.highlightDestColor = this.highlightCurrColor = new Color32(this.highlightColor.r, this.highlightColor.g, this.highlightColor.b, 0);
            this.label = null;
            this.value = 0;
        }

        public void Show(string label, float value, Color32 highlightColor) {
            this.label = label;
            this.value = Mathf.RoundToInt(value);
            this.highlightColor = highlightColor;
            // The highlight starts at the given color's own alpha and does not fade in, while the
            // label text fades in from its current alpha.
            this.highlightCurrColor = highlightColor;
            this.targetOpacity = 1;
            // Cancelling first means repeated Show calls restart the 1.5-second window, so an
            // earlier timer cannot fade out the new result.
            this.CancelInvoke("Reset");
            this.Invoke("Reset", 1.5f);
        }

        private string Color32ToHex(Color32 color) {
            // Produces #RRGGBBAA, with two uppercase hex digits per channel, as used in the
            // rich-text color tags.
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.r, color.g, color.b, color.a);
        }

        private void Reset() {
            this.targetOpacity = 0;
        }
    }
}
