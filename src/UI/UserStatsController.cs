/*
 * Shows a user's name, level and energy bar, and raises the clicked event when its Button is
 * pressed. Start finds the child widgets and then fills them with fixed sample values, so the
 * setters work only after Start has run.
 */
using CYVANO.Common.Components;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    public class UserStatsController : BaseComponent
    {
        protected Button button;
        protected Text nameText, levelText;
        protected Image energyBar;
        public Color32 energyHigh = new Color32(255, 255, 255, 255);
        public Color32 energyLow = new Color32(255, 81, 52, 255);

        public event ClickEvent clicked;

        private void Start()
        {
            nameText = transform.Find("BorderLeft/UserNameText").GetComponent<Text>();
            levelText = transform.Find("BorderRight/UserLevelText").GetComponent<Text>();
            energyBar = transform.Find("BorderBottom/EnergyImage").GetComponent<Image>();
            button = GetComponent<Button>();
            button.onClick.AddListener(() => DispatchClickEvent(clicked, null));

            SetName("Alex");
            SetLevel(10);
            SetEnergy(0.25f);
        }

        public void SetName(string value)
        {
            nameText.text = value;
        }

        public void SetLevel(int value)
        {
            levelText.text = value.ToString();
        }

        public void SetEnergy(float value)
        {
            // The bar is scaled horizontally after clamping to 0..1, so 1.4 gives a full bar and
            // -0.2 an empty one.
            energyBar.rectTransform.localScale = new Vector3(Mathf.Clamp01(value), 1f, 1f);
            // The colour test uses the unclamped value: only values above 0.25 get energyHigh, so
            // the 0.25 set in Start shows energyLow.
            energyBar.color = value > 0.25f ? energyHigh : energyLow;
        }

        public void SetXP(float value)
        {

        }
    }
}
